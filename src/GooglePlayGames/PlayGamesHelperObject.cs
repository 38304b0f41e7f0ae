/*
 * Delegate that reports progress for an id and passes a bool outcome to a callback.
 */
using UnityEngine;

namespace GooglePlayGames
{
    internal delegate void ReportProgress(string id, double progress, System.Action<bool> callback);
}
