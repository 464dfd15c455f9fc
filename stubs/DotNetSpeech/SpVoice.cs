// Stand-in for DotNetSpeech, the SAPI 5 interop assembly that CInterface.DoSpeak uses: no registry serves it and
// Mono has no COM. Only the members that the client calls; instead of speaking, each text goes to standard output.
using System;

namespace DotNetSpeech
{
    public enum SpeechVoiceSpeakFlags
    {
        SVSFlagsAsync = 1
    }

    public interface SpVoice
    {
        void Speak(string Text, SpeechVoiceSpeakFlags Flags);
    }

    public class SpVoiceClass : SpVoice
    {
        public void Speak(string Text, SpeechVoiceSpeakFlags Flags)
        {
            Console.WriteLine(Text);
        }
    }
}
