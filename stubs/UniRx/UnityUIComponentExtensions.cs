// Stand-in for UniRx (the uGUI extensions): a button's clicks as a stream.
using System;
using UnityEngine.Events;
using UnityEngine.UI;

namespace UniRx
{
    public static class UnityUIComponentExtensions
    {
        public static IObservable<Unit> OnClickAsObservable(this Button button) =>
            Observable.FromEvent<UnityAction, Unit>(h => () => h(Unit.Default), h => button.onClick.AddListener(h),
                h => button.onClick.RemoveListener(h));
    }
}
