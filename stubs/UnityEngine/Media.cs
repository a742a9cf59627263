// Stand-in for Unity 4's animation, audio, particles and WWW (UnityEngine): plain state advanced each frame, no pictures or sound.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class AnimationClip : Object
    {
        public float length { get; set; }
    }

    public class AnimationState
    {
        internal AnimationClip m_Clip;
        public string name { get; internal set; }
        public float time { get; set; }
        public bool enabled { get; set; }
        public float speed { get; set; }
        public float length { get { return m_Clip.length; } }
    }

    // A clip plays until its time passes its length (scaled time times speed).
    public class Animation : Behaviour
    {
        Dictionary<string, AnimationState> m_States = new Dictionary<string, AnimationState>();
        List<string> m_Queue = new List<string>();
        public AnimationClip clip;

        public AnimationState this[string name] { get { return m_States[name]; } }
        public bool isPlaying { get { return m_States.Values.Any(s => s.enabled); } }

        public void AddClip(AnimationClip clip, string newName)
        {
            m_States[newName] = new AnimationState { m_Clip = clip, name = newName, speed = 1 };
            if (this.clip == null) this.clip = clip;
        }

        public bool Play()
        {
            AnimationState state = m_States.Values.FirstOrDefault(s => s.m_Clip == clip);
            return state != null && Play(state.name);
        }
        public bool Play(string animation)
        {
            AnimationState state;
            if (!m_States.TryGetValue(animation, out state)) return false;
            foreach (AnimationState other in m_States.Values) if (other != state) { other.enabled = false; other.time = 0; }
            m_Queue.Clear();
            state.enabled = true;
            return true;
        }
        /// <summary>
        /// The fade length is ignored. The clip starts at once and every other state is stopped and
        /// rewound, where Unity blends the two clips over fadeLength seconds.
        /// </summary>
        public void CrossFade(string animation, float fadeLength) { Play(animation); }
        public void CrossFadeQueued(string animation, float fadeLength)
        {
            if (isPlaying) m_Queue.Add(animation); else Play(animation);
        }
        public void Stop()
        {
            foreach (AnimationState s in m_States.Values) { s.enabled = false; s.time = 0; }
            m_Queue.Clear();
        }
        public void Rewind() { foreach (AnimationState s in m_States.Values) s.time = 0; }

        internal override void Tick(float scaledDelta, float delta)
        {
            foreach (AnimationState s in m_States.Values.Where(s => s.enabled).ToArray())
            {
                s.time += scaledDelta * s.speed;
                if (s.time < s.length) continue;
                s.enabled = false;
                s.time = 0;
                if (m_Queue.Count > 0) { string next = m_Queue[0]; m_Queue.RemoveAt(0); m_States[next].enabled = true; }
            }
        }

        internal override void OnCloned()
        {
            m_States = m_States.Values.ToDictionary(s => s.name, s => new AnimationState { m_Clip = s.m_Clip, name = s.name, speed = s.speed });
            m_Queue = new List<string>();
        }
    }

    public class AudioClip : Object
    {
        public float length { get; set; }
    }

    public class AudioSource : Behaviour
    {
        AudioClip m_Clip;
        public bool loop;
        public float time;
        public bool isPlaying { get; private set; }
        public AudioClip clip { get { return m_Clip; } set { m_Clip = value; time = 0; } }
        public void Play() { isPlaying = m_Clip != null; }
        public void Pause() { isPlaying = false; }
        public void Stop() { isPlaying = false; time = 0; }

        internal override void Tick(float scaledDelta, float delta)
        {
            if (!isPlaying) return;
            time += delta;
            if (time < m_Clip.length) return;
            if (loop) time -= m_Clip.length; else Stop();
        }
    }

    // Alive while it plays and, unless it loops, until its duration has passed.
    public class ParticleSystem : Component
    {
        public float duration = 5;
        public bool loop;
        public float time;
        public bool IsAlive() { return loop || time < duration; }
        internal override void Tick(float scaledDelta, float delta) { time += scaledDelta; }
    }

    public class ParticleEmitter : Component
    {
        public bool emit = true;
    }

    // file:// reads the file, http:// fetches it; isDone turns true when the answer is in.
    public class WWW
    {
        Task<byte[]> m_Task;
        string m_Error;

        public WWW(string url)
        {
            if (url.StartsWith("file://"))
            {
                string path = url.Substring("file://".Length);
                m_Task = File.Exists(path) ? Task.FromResult(File.ReadAllBytes(path)) : Task.FromResult<byte[]>(null);
                if (m_Task.Result == null) m_Error = "Couldn't open file " + path;
            }
            else m_Task = Fetch(url);
        }

        async Task<byte[]> Fetch(string address)
        {
            try
            {
                using (HttpClient client = new HttpClient())
                using (HttpResponseMessage response = await client.GetAsync(address))
                {
                    if (response.IsSuccessStatusCode) return await response.Content.ReadAsByteArrayAsync();
                    m_Error = (int)response.StatusCode + " " + response.ReasonPhrase;
                }
            }
            catch (Exception e) { m_Error = e.Message; }
            return null;
        }

        public bool isDone { get { return m_Task.IsCompleted; } }
        public string error { get { return isDone ? m_Error : null; } }
        public byte[] bytes { get { return isDone && m_Task.Result != null ? m_Task.Result : new byte[0]; } }
        public string text { get { return System.Text.Encoding.UTF8.GetString(bytes); } }
        public Texture2D texture { get { Texture2D t = new Texture2D(2, 2); t.LoadImage(bytes); return t; } }
        public void LoadImageIntoTexture(Texture2D tex) { tex.LoadImage(bytes); }
        /// <summary>
        /// Nothing is freed or cancelled here, so an http fetch keeps running; Unity's Dispose
        /// aborts the download.
        /// </summary>
        public void Dispose() { }
    }
}
