// Stands in for Zenject's injection attributes (pre-6 API), written from their callers in src/:
// [Inject] / [Inject(Id = ...)] on fields, properties, methods and constructor parameters,
// and [InjectOptional] for members that may stay empty when nothing is bound.
using System;

namespace Zenject
{
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property | AttributeTargets.Method
        | AttributeTargets.Parameter | AttributeTargets.Constructor)]
    public class InjectAttribute : Attribute
    {
        public object Id { get; set; }
        public bool Optional { get; set; }
    }

    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property | AttributeTargets.Parameter)]
    public class InjectOptionalAttribute : InjectAttribute
    {
        public InjectOptionalAttribute()
        {
            Optional = true;
        }
    }
}
