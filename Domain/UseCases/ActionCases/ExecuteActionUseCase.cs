/*
 * Looks up actions by string key in the latest dictionary pushed by the action controller and
 * emits each one found together with a position. Keys missing from the dictionary are skipped, and
 * nothing is emitted before the first dictionary arrives.
 */
using System.Collections.Generic;
using Core.TourModules.ActionModule;
using UnityEngine;
using UniRx;

namespace Domain.UseCases.ActionCases
{
    public class ExecuteActionUseCase
    {
        private readonly Subject<(Action, Vector3)> executeSubject = new Subject<(Action, Vector3)>();
        private Dictionary<string, Action> actions;

        public System.IObservable<(Action, Vector3 )> ExecuteAsObservable()
        {
            return executeSubject;
        }
        
        public ExecuteActionUseCase(IActionController actionController)
        {
            actionController.ActionsAsObservable().Subscribe(actions =>
            {
                this.actions = actions;
            });
        }

        public void Execute(string[] index, Vector3 position)
        {
            if (actions == null || index == null)
                return;

            // Keys are handled in order, so a key listed twice emits its action twice.
            foreach (var i in index)
            {
                if (actions.ContainsKey((i)))
                {
                    executeSubject.OnNext((actions[i], position));
                }
            }
        }
    }
}
