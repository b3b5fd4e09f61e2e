/*
 * Turns a Progress<T>'s ProgressChanged event into an observable of reported values, attaching the
 * handler on subscribe and detaching it on dispose.
 */
using System;
using UnityEngine.Networking;
using UniRx;
using UnityEngine;

public static class UniRxExtensions
{
      public static IObservable<T> AsObservable<T>(this Progress<T> progress)
      {
            return Observable.FromEvent<EventHandler<T>, T>(
                  handler => (sender, e) => handler(e),
                  h => progress.ProgressChanged += h,
                  h => progress.ProgressChanged -= h
            );
      }
}
