// Stand-in for the Unity engine's AudioClip: a named sound with its length (read from a WAV header when the bytes have one).
namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        int m_samples;
        int m_channels = 1;
        int m_frequency = 44100;

        public float length { get { return m_frequency > 0 ? (float)m_samples / m_frequency : 0f; } }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            AudioClip c = new AudioClip();
            c.name = name;
            c.m_samples = lengthSamples;
            c.m_channels = channels;
            c.m_frequency = frequency;
            return c;
        }

        // A clip from file bytes: a RIFF/WAVE header gives its length; anything else is a silent clip of no length.
        internal static AudioClip FromBytes(string name, byte[] d)
        {
            if (d != null && d.Length >= 44 && d[0] == 'R' && d[1] == 'I' && d[8] == 'W' && d[9] == 'A')
            {
                int channels = System.BitConverter.ToInt16(d, 22);
                int frequency = System.BitConverter.ToInt32(d, 24);
                int bits = System.BitConverter.ToInt16(d, 34);
                int at = 12;
                while (at + 8 <= d.Length)
                {
                    int size = System.BitConverter.ToInt32(d, at + 4);
                    if (d[at] == 'd' && d[at + 1] == 'a' && d[at + 2] == 't' && d[at + 3] == 'a' && channels > 0 && bits > 0)
                        return Create(name, size / (channels * bits / 8), channels, frequency, false);
                    at += 8 + size;
                }
            }
            return Create(name, 0, 1, 44100, false);
        }
    }
}
