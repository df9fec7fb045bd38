// Stands in for Unity's audio and video API (AudioClip, AudioSource, AudioType,
// UnityEngine.Video.VideoPlayer). Nothing is heard or decoded: a clip only knows its length
// (read from the WAV/OGG headers, or from the first MP3 frame's bit rate), and a source
// "plays" for that long in simulated time.
using System;
using System.Text;

namespace UnityEngine
{
    public enum AudioType { UNKNOWN = 0, ACC = 1, AIFF = 2, IT = 10, MOD = 12, MPEG = 13, OGGVORBIS = 14, S3M = 17, WAV = 20, XM = 21, XMA = 22, VAG = 23, AUDIOQUEUE = 24 }

    public class AudioClip : Object
    {
        public int samples { get; private set; }
        public int frequency { get; private set; }
        public int channels { get; private set; }
        public float length => frequency == 0 ? 0f : (float)samples / frequency;

        static int U16(byte[] d, int i) => d[i] | d[i + 1] << 8;
        static int S32(byte[] d, int i) => d[i] | d[i + 1] << 8 | d[i + 2] << 16 | d[i + 3] << 24;
        static bool Tag(byte[] d, int i, string s) => i + s.Length <= d.Length && Encoding.ASCII.GetString(d, i, s.Length) == s;

        // Reads the length of the data in the given format; unreadable data gives an empty clip.
        internal static AudioClip FromData(byte[] d, AudioType type, string name)
        {
            AudioClip c = new AudioClip { name = name };
            try
            {
                if (Tag(d, 0, "RIFF") && Tag(d, 8, "WAVE"))
                {
                    int block = 0;
                    for (int i = 12; i + 8 <= d.Length; i += 8 + S32(d, i + 4) + (S32(d, i + 4) & 1))
                    {
                        if (Tag(d, i, "fmt ")) { c.channels = U16(d, i + 10); c.frequency = S32(d, i + 12); block = U16(d, i + 20); }
                        else if (Tag(d, i, "data") && block > 0) { c.samples = Math.Min(S32(d, i + 4), d.Length - i - 8) / block; break; }
                    }
                }
                else if (Tag(d, 0, "OggS"))
                {
                    // Identification header: channels and rate; the last page's granule is the sample count.
                    int v = 28;
                    c.channels = d[v + 11]; c.frequency = S32(d, v + 12);
                    for (int i = d.Length - 27; i >= 0; i--)
                        if (Tag(d, i, "OggS")) { c.samples = (int)BitConverter.ToInt64(d, i + 6); break; }
                }
                else if (type == AudioType.MPEG)
                {
                    // Assumes a constant bit rate: length = size / bit rate of the first frame.
                    int[] kbps = { 0, 32, 40, 48, 56, 64, 80, 96, 112, 128, 160, 192, 224, 256, 320 };
                    int[] rate = { 44100, 48000, 32000 };
                    int i = Tag(d, 0, "ID3") ? 10 + (d[6] << 21 | d[7] << 14 | d[8] << 7 | d[9]) : 0;
                    for (; i + 4 <= d.Length; i++)
                        if (d[i] == 0xFF && (d[i + 1] & 0xFE) == 0xFA && (d[i + 2] >> 4) is int b && b > 0 && b < 15 && (d[i + 2] >> 2 & 3) < 3)
                        {
                            c.frequency = rate[d[i + 2] >> 2 & 3];
                            c.channels = (d[i + 3] >> 6) == 3 ? 1 : 2;
                            c.samples = (int)((long)(d.Length - i) * 8 * c.frequency / (kbps[b] * 1000L));
                            break;
                        }
                }
            }
            catch (Exception) { }
            return c;
        }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        public bool playOnAwake = true;   // kept, not acted on: nothing plays by itself
        float startedAt = -1f, pausedAt;   // startedAt < 0: not playing; pausedAt: position kept by Pause

        // A clip that has run its length stops by itself and rewinds.
        void Settle()
        {
            if (startedAt >= 0 && (clip == null || !loop && Time.time - startedAt >= clip.length)) { startedAt = -1f; pausedAt = 0; }
        }

        public bool isPlaying { get { Settle(); return startedAt >= 0; } }

        public float time
        {
            get { Settle(); return startedAt < 0 ? pausedAt : loop && clip.length > 0 ? (Time.time - startedAt) % clip.length : Time.time - startedAt; }
            set { Settle(); if (startedAt >= 0) startedAt = Time.time - value; else pausedAt = value; }
        }

        // As Unity: Play resumes a paused clip from its position and restarts a playing one.
        public void Play() { Settle(); startedAt = Time.time - (startedAt >= 0 ? 0 : pausedAt); pausedAt = 0; }
        public void Stop() { startedAt = -1f; pausedAt = 0; }
        public void Pause() { if (isPlaying) { pausedAt = time; startedAt = -1f; } }
    }
}

namespace UnityEngine.Video
{
    // Nothing is decoded: the player only remembers its url and whether it was told to play.
    public class VideoPlayer : Behaviour
    {
        public string url;
        bool playing;

        public bool isPlaying => playing;
        public void Play() { playing = true; }
        public void Stop() { playing = false; }
    }
}
