// Stand-in for the XNA 3.1 framework: this machine has no sound device, so the media player only
// keeps its play/pause state. Audio and Storage are namespaces the game imports and never calls.
using System.IO;

namespace Microsoft.Xna.Framework.Media
{
    public enum MediaState { Stopped, Playing, Paused }

    public class Song
    {
        internal Song(string path)
        {
            if (!File.Exists(path)) throw new FileNotFoundException("No such sound file", path);
        }
    }

    public class MediaLibrary
    {
    }

    public static class MediaPlayer
    {
        public static MediaState State { get; private set; }

        public static bool IsRepeating { get; set; }

        public static void Play(Song song)
        {
            State = MediaState.Playing;
        }

        public static void Pause()
        {
            if (State == MediaState.Playing) State = MediaState.Paused;
        }

        public static void Resume()
        {
            if (State == MediaState.Paused) State = MediaState.Playing;
        }
    }
}

namespace Microsoft.Xna.Framework.Audio
{
    /// <summary>Present so that the namespace exists.</summary>
    public class SoundEffect
    {
    }
}

namespace Microsoft.Xna.Framework.Storage
{
    /// <summary>Present so that the namespace exists.</summary>
    public class StorageContainer
    {
    }
}
