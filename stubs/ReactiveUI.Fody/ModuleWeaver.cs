// Stand-in for ReactiveUI.Fody's weaver: the setter of every [Reactive] auto-property of an IReactiveObject
// becomes this.RaiseAndSetIfChanged(ref <backing field>, value, "<Name>"); the attribute and this assembly's reference go.
using System.Collections.Generic;
using System.Linq;
using Fody;
using Mono.Cecil;
using Mono.Cecil.Cil;

public class ModuleWeaver : BaseModuleWeaver
{
    private const string AttributeName = "ReactiveUI.Fody.Helpers.ReactiveAttribute";

    public override IEnumerable<string> GetAssembliesForScanning() => new[] { "ReactiveUI" };

    public override void Execute()
    {
        var raiseAndSetIfChanged = ModuleDefinition.ImportReference(FindTypeDefinition("ReactiveUI.IReactiveObjectExtensions")
            .Methods.Single(m => m.Name == "RaiseAndSetIfChanged"));
        foreach (var type in ModuleDefinition.GetTypes().Where(IsReactiveObject))
        {
            foreach (var property in type.Properties)
            {
                // Only [Reactive] is handled. ReactiveUI.Fody also weaves [ObservableAsProperty]
                // properties, which this stub leaves untouched.
                var attribute = property.CustomAttributes.SingleOrDefault(a => a.AttributeType.FullName == AttributeName);
                if (attribute == null)
                {
                    continue;
                }

                var field = type.Fields.Single(f => f.Name == $"<{property.Name}>k__BackingField");
                var raise = new GenericInstanceMethod(raiseAndSetIfChanged) { GenericArguments = { type, property.PropertyType } };
                var body = property.SetMethod.Body;
                body.Instructions.Clear();
                body.Instructions.Add(Instruction.Create(OpCodes.Ldarg_0));
                body.Instructions.Add(Instruction.Create(OpCodes.Ldarg_0));
                body.Instructions.Add(Instruction.Create(OpCodes.Ldflda, field));
                body.Instructions.Add(Instruction.Create(OpCodes.Ldarg_1));
                body.Instructions.Add(Instruction.Create(OpCodes.Ldstr, property.Name));
                body.Instructions.Add(Instruction.Create(OpCodes.Call, raise));
                body.Instructions.Add(Instruction.Create(OpCodes.Pop));
                body.Instructions.Add(Instruction.Create(OpCodes.Ret));
                property.CustomAttributes.Remove(attribute);
            }
        }

        foreach (var reference in ModuleDefinition.AssemblyReferences.Where(r => r.Name == "ReactiveUI.Fody").ToList())
        {
            ModuleDefinition.AssemblyReferences.Remove(reference);
        }
    }

    private static bool IsReactiveObject(TypeDefinition type) =>
        type != null && (type.Interfaces.Any(i => i.InterfaceType.FullName == "ReactiveUI.IReactiveObject") || IsReactiveObject(type.BaseType?.Resolve()));
}
