/*
 * Serializable progress record for one tutorial; it counts as completed once LastCompletedStep
 * reaches or passes Steps, and it is keyed by its Id.
 */
using System;
using Sirenix.OdinInspector;
using UnityEngine;

namespace Zaltanix.IdleMarket.Tutorial
{
    [Serializable]
    public class Tutorial
    {
        public ETutorial Id;
        public int Steps;
        [ShowInInspector, ReadOnly] 
        public int LastCompletedStep;

        [ShowInInspector, ReadOnly]
        public bool IsCompleted => LastCompletedStep >= Steps;

        [HideInInspector]
        public string ProgressId => Id.ToString();
    }
}
