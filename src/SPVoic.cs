/*
 * Drives the Windows speech engine through late-bound COM. It creates SAPI.SpVoice from its ProgID
 * and calls its properties and methods by name with InvokeMember. The constructor loads the
 * installed voices into a list and keeps the voice's default audio output stream. Speak restores
 * that stream, applies the chosen voice and rate, and speaks. SpeakSave points the output at a
 * SAPI.SpFileStream instead and waits until speaking is done before closing the file. The voice
 * index and rate are only stored in fields and are applied on each speak call.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.InteropServices;

namespace FingerClient
{
    /// <summary>
    /// SAPI 语音类(SAPI4)，功能：将TXT转为语音，播放TXT文本
    /// </summary>
    public class SPVoic
    {
        /// <summary>
        /// SAPI 语音类(SAPI4)
        /// 功能：将TXT转为语音
        ///       播放TXT文本
        /// </summary>
        private object m_SpVoice = null;

        /// <summary>
        /// The COM type behind m_SpVoice; every late-bound call on the voice goes through it.
        /// </summary>
        private Type m_SpVoiceType = null;


        /// <summary>
        /// Voice token objects returned by GetVoices, in the engine's order; VoiceIndex and the
        /// indexer are positions in this list.
        /// </summary>
        private IList<Object> m_Voices = new List<object>();
        public int VoicesCount
        {
            get { return this.m_Voices.Count; }
        }
        public string this[int p_Index]
        {
            get
            {
                // Rejects positions outside the voice list, then asks that token for its
                // description text.
                if (!(p_Index >= 0 && p_Index < this.m_Voices.Count)) throw new Exception("下标越界");
                return (string)this.m_Voices[p_Index].GetType().InvokeMember("GetDescription", BindingFlags.InvokeMethod | BindingFlags.Instance, null, this.m_Voices[p_Index], new object[] { });
            }
        }

        private int m_VoiceIndex = 0;
        public int VoiceIndex
        {
            get { return this.m_VoiceIndex; }
            set
            {
                // Only positions in the loaded voice list are accepted; with no voices installed,
                // every value is rejected, and the default 0 makes Speak throw when it reads the
                // empty list.
                if (!(value >= 0 && value < this.m_Voices.Count)) throw new Exception("下标越界"); 
                this.m_VoiceIndex = value;
            }
        }

        /// <summary>
        /// Passed to the engine unchanged on each speak call; no range check is made here.
        /// </summary>
        private int m_Rate = 0;
        public int Rate
        {
            get { return this.m_Rate; }
            set { this.m_Rate = value; }
        }
        public SPVoic()
        {
            // A null type means the ProgID is not registered on this machine.
            this.m_SpVoiceType = Type.GetTypeFromProgID("SAPI.SpVoice");
            if (this.m_SpVoiceType == null) throw new Exception("无法获取SPVOIC");
            try
            {
               this.m_SpVoice=Activator.CreateInstance(this.m_SpVoiceType);
            }
            catch (Exception ex)
            {
                throw new Exception("无法获取SPVOIC", ex);
            }
            GetList();

            // Keeps the default output stream so Speak can restore it after SpeakSave has pointed
            // output at a file.
            this.m_AudioOutputStream = this.m_SpVoiceType.InvokeMember("AudioOutputStream", BindingFlags.GetProperty | BindingFlags.Instance, null, this.m_SpVoice, new object[] { });
        }
        private void GetList()
        {
            //值枚举对象
            Object voicesObj = this.m_SpVoiceType.InvokeMember("GetVoices",
                BindingFlags.InvokeMethod | BindingFlags.Instance, null, this.m_SpVoice, new object[] { });
            //值的数量
            int count = (int)voicesObj.GetType().InvokeMember("Count",
            BindingFlags.GetProperty | BindingFlags.Instance, null, voicesObj, new object[] { });
            //清楚集合
            this.m_Voices.Clear();
            //将枚举添加到集合
            for (int i = 0; i != count; i++)
            {
                // Fetches each token by position through the collection's Item member, from 0 to
                // Count - 1.
                this.m_Voices.Add(voicesObj.GetType().InvokeMember("Item",
                    BindingFlags.Instance | BindingFlags.InvokeMethod, null, voicesObj, new object[] { i }));
            }
        }

        private object m_AudioOutputStream = null;
        /// <summary>
        /// 播放语音
        /// </summary>
        /// <param name="p_Text">要播放的文本</param>
        public void Speak(string p_Text)
        {
            // Output is reset first because an earlier SpeakSave leaves it set to that call's
            // closed file stream.
            this.m_SpVoiceType.InvokeMember("AudioOutputStream",
             BindingFlags.SetProperty | BindingFlags.Instance, null, this.m_SpVoice, new object[] { this.m_AudioOutputStream });
            //设置音色
            this.m_SpVoiceType.InvokeMember("Voice", BindingFlags.SetProperty | BindingFlags.Instance, null, this.m_SpVoice, new object[] { this.m_Voices[m_VoiceIndex] });
            //设置频率
            this.m_SpVoiceType.InvokeMember("Rate", BindingFlags.SetProperty | BindingFlags.Instance, null, this.m_SpVoice, new object[] { this.m_Rate });
            //发音
            this.m_SpVoiceType.InvokeMember("Speak",
                BindingFlags.InvokeMethod | BindingFlags.Instance, null, this.m_SpVoice, new object[] { p_Text, 1 });
        }
        /// <summary>
        /// 生成语音
        /// </summary>
        /// <param name="p_Text">要生成语音的文本</param>
        /// <param name="p_File">语音的保存文件名(全路径)</param>
        public void SpeakSave(string p_Text, string p_File)
        {
            //文件流对象
            Object streamObj = Activator.CreateInstance(Type.GetTypeFromProgID("SAPI.SpFileStream"));
            //打开文件
            streamObj.GetType().InvokeMember("Open",
                BindingFlags.InvokeMethod | BindingFlags.Instance, null, streamObj, new object[] { p_File, 3, false });
            // If Open throws, the try is never entered, so the stream is neither closed nor
            // released.
            try
            {
                //设置音色
                this.m_SpVoiceType.InvokeMember("Voice", BindingFlags.SetProperty | BindingFlags.Instance, null, this.m_SpVoice, new object[] { this.m_Voices[m_VoiceIndex] });
                //设置频率
                this.m_SpVoiceType.InvokeMember("Rate", BindingFlags.SetProperty | BindingFlags.Instance, null, this.m_SpVoice, new object[] { this.m_Rate });

                //设置输出流
                this.m_SpVoiceType.InvokeMember("AudioOutputStream",
                 BindingFlags.SetProperty | BindingFlags.Instance, null, this.m_SpVoice, new object[] { streamObj });
                //发音
                this.m_SpVoiceType.InvokeMember("Speak",
                BindingFlags.InvokeMethod | BindingFlags.Instance, null, this.m_SpVoice, new object[] { p_Text, 1 });
                //等待完成
                this.m_SpVoiceType.InvokeMember("WaitUntilDone",
                   BindingFlags.InvokeMethod | BindingFlags.Instance, null, this.m_SpVoice, new object[] { -1 });
            }
            finally
            {
                //关闭文件
                streamObj.GetType().InvokeMember("Close",
                    BindingFlags.InvokeMethod | BindingFlags.Instance, null, streamObj, new object[] { });
                // Frees the COM file stream at once instead of waiting for garbage collection; the
                // voice keeps it as its output until Speak or SpeakSave sets the output again.
                Marshal.ReleaseComObject(streamObj);
            }
        }
    }
}
