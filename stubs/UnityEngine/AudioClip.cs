// Stand-in for the Unity engine's AudioClip: a named sound with its length (read from a WAV header when the bytes have one).
namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        float m_length;

        public float length { get { return m_length; } }

        // A clip from file bytes: a RIFF/WAVE header gives its length; anything else is a silent clip of no length.
        internal static AudioClip FromBytes(string name, byte[] d)
        {
            AudioClip c = new AudioClip();
            c.name = name;
            if (d != null && d.Length >= 44 && d[0] == 'R' && d[1] == 'I' && d[8] == 'W' && d[9] == 'A')
            {
                int channels = System.BitConverter.ToInt16(d, 22);
                int frequency = System.BitConverter.ToInt32(d, 24);
                int bits = System.BitConverter.ToInt16(d, 34);
                int at = 12;
                while (at + 8 <= d.Length)
                {
                    int size = System.BitConverter.ToInt32(d, at + 4);
                    if (d[at] == 'd' && d[at + 1] == 'a' && d[at + 2] == 't' && d[at + 3] == 'a' && channels > 0 && bits > 0 && frequency > 0)
                    {
                        c.m_length = (float)(size / (channels * bits / 8)) / frequency;
                        break;
                    }
                    at += 8 + size;
                }
            }
            return c;
        }
    }
}
