// Stand-in for ReactiveUI.Fody, which no registry serves: the [Reactive] attribute that ModuleWeaver weaves away.
using System;

namespace ReactiveUI.Fody.Helpers;

[AttributeUsage(AttributeTargets.Property)]
public sealed class ReactiveAttribute : Attribute { }
