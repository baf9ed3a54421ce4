// Stand-in for GameFramework's base types: action delegates, exception, load type, event args base, version.
using System;

namespace GameFramework
{
    public delegate void GameFrameworkAction();
    public delegate void GameFrameworkAction<in T>(T obj);

    public class GameFrameworkException : Exception
    {
        public GameFrameworkException(string message) : base(message)
        {
        }

        public GameFrameworkException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }

    public enum LoadType
    {
        Text = 0,
        Bytes,
        Stream
    }

    public interface IReference
    {
        void Clear();
    }

    public abstract class GameFrameworkEventArgs : EventArgs, IReference
    {
        public abstract void Clear();
    }

    public abstract class BaseEventArgs : GameFrameworkEventArgs
    {
        public abstract int Id { get; }
    }

    public static class Version
    {
        // The game's version is the application's version.
        public static string GameVersion
        {
            get { return UnityEngine.Application.version; }
        }
    }
}

namespace GameFramework.Event
{
    public abstract class GameEventArgs : BaseEventArgs
    {
    }
}

namespace GameFramework.Download
{
    // Present so that `using GameFramework.Download;` resolves; the app does not download through the framework.
    public enum DownloadAgentStatus
    {
        Ready = 0,
        Downloading,
        Done,
        Error
    }
}

namespace GameFramework.WebRequest
{
    // Present so that `using GameFramework.WebRequest;` resolves; requests go through WebRequestComponent.
    public enum WebRequestTaskStatus
    {
        Todo = 0,
        Doing,
        Done,
        Error
    }
}
