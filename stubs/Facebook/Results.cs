// Stand-in for the Facebook SDK's results (Facebook.Unity.IResult and its kinds) and FacebookDelegate<T>.
using System.Collections.Generic;
using UnityEngine;

namespace Facebook.Unity
{
    public delegate void FacebookDelegate<T>(T result) where T : IResult;

    public enum HttpMethod
    {
        /// <summary>
        /// Only GET exists here; the SDK's HttpMethod also has POST and DELETE.
        /// </summary>
        GET
    }

    public interface IResult
    {
        string Error { get; }
        bool Cancelled { get; }
    }

    public interface ILoginResult : IResult
    {
    }

    public interface IShareResult : IResult
    {
    }

    public interface IAppRequestResult : IResult
    {
        IEnumerable<string> To { get; }
    }

    public interface IGraphResult : IResult
    {
        Texture2D Texture { get; }
    }

    internal class FacebookResult : ILoginResult, IShareResult, IAppRequestResult, IGraphResult
    {
        public string Error { get; set; }
        public bool Cancelled { get; set; }
        public IEnumerable<string> To { get; set; }
        public Texture2D Texture { get; set; }
    }
}
