// Stand-in for XNA Framework 3.1 audio (XACT): the files are opened, but there is no sound device,
// so nothing plays.
using System.IO;

namespace Microsoft.Xna.Framework.Audio
{
    public class AudioEngine
    {
        public AudioEngine(string settingsFile)
        {
            File.OpenRead(settingsFile).Dispose();
        }
    }

    public class WaveBank
    {
        public WaveBank(AudioEngine audioEngine, string waveBankFile)
        {
            File.OpenRead(waveBankFile).Dispose();
        }
    }

    public class SoundBank
    {
        public SoundBank(AudioEngine audioEngine, string soundBankFile)
        {
            File.OpenRead(soundBankFile).Dispose();
        }

        public Cue GetCue(string name)
        {
            return new Cue(name);
        }
    }

    public class Cue
    {
        internal Cue(string name)
        {
            Name = name;
        }

        public string Name { get; private set; }

        public void Play() { }
    }
}
