// Stand-in for MonoMod.Cil over the real Mono.Cecil: IL hooks edit a game method's body as Cecil
// reads it, and the edited body is compiled into a DynamicMethod that the game method runs from then on.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Mono.Cecil;
using Mono.Cecil.Cil;
using SRE = System.Reflection.Emit;

namespace MonoMod.Cil
{
    /// <summary>
    /// An IL hook reads the target method from its module file once, and modules are cached, so a
    /// later hook edits the already edited body. The manipulator changes the Cecil instructions
    /// through cursors, and then every instruction is emitted again into a DynamicMethod owned by
    /// the declaring type.
    /// </summary>
    public enum MoveType { Before, After }

    public class ILLabel
    {
        public Instruction Target;
    }

    public class ILContext
    {
        public delegate void Manipulator(ILContext il);

        static readonly Dictionary<Module, ModuleDefinition> modules = new Dictionary<Module, ModuleDefinition>();
        static readonly Dictionary<string, SRE.OpCode> opcodes = typeof(SRE.OpCodes).GetFields()
            .Select(f => (SRE.OpCode)f.GetValue(null)).ToDictionary(o => o.Name);
        // Methods that EmitDelegate calls through: they have no Cecil definition of their own.
        internal static readonly Dictionary<MethodReference, MethodInfo> invokers = new Dictionary<MethodReference, MethodInfo>();

        public MethodDefinition Method { get; }
        public Mono.Collections.Generic.Collection<Instruction> Instrs => Method.Body.Instructions;

        public ILContext(MethodDefinition method) => Method = method;

        /// <summary>
        /// Edits the body of the instance method <paramref name="name"/> (an earlier edit included)
        /// and returns it compiled as a delegate of type T whose first parameter is the instance.
        /// </summary>
        public static T Apply<T>(Type type, string name, Manipulator manipulator) where T : Delegate
        {
            // Only instance methods are found, and they are compiled with the instance as the
            // first parameter; MonoMod's IL hooks also reach static methods.
            MethodInfo method = type.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (!modules.TryGetValue(method.Module, out ModuleDefinition module))
                modules[method.Module] = module = ModuleDefinition.ReadModule(method.Module.FullyQualifiedName);
            var definition = (MethodDefinition)module.LookupToken(method.MetadataToken);
            manipulator(new ILContext(definition));
            return (T)Compile(method, definition).CreateDelegate(typeof(T));
        }

        static SRE.DynamicMethod Compile(MethodInfo method, MethodDefinition definition)
        {
            Type[] parameters = new[] { method.DeclaringType }.Concat(method.GetParameters().Select(p => p.ParameterType)).ToArray();
            var dm = new SRE.DynamicMethod(method.Name, method.ReturnType, parameters, method.DeclaringType, true);
            SRE.ILGenerator il = dm.GetILGenerator();
            foreach (LocalVariableInfo local in method.GetMethodBody().LocalVariables)
                il.DeclareLocal(local.LocalType);
            Dictionary<Instruction, SRE.Label> labels = definition.Body.Instructions.ToDictionary(i => i, i => il.DefineLabel());
            foreach (Instruction instr in definition.Body.Instructions)
            {
                il.MarkLabel(labels[instr]);
                // Short branches and variable forms become long ones: inserted code may put targets out of reach.
                bool shortForm = instr.OpCode.OperandType == OperandType.ShortInlineBrTarget || instr.OpCode.OperandType == OperandType.ShortInlineVar;
                SRE.OpCode op = opcodes[shortForm ? instr.OpCode.Name.Replace(".s", "") : instr.OpCode.Name];
                object operand = instr.Operand is ILLabel label ? label.Target : instr.Operand;
                if (operand is MemberReference member)
                    operand = member is MethodReference m && invokers.TryGetValue(m, out MethodInfo invoker)
                        ? invoker : method.Module.ResolveMember(member.MetadataToken.ToInt32());
                switch (operand)
                {
                    case null: il.Emit(op); break;
                    case Instruction target: il.Emit(op, labels[target]); break;
                    case Instruction[] targets: il.Emit(op, targets.Select(t => labels[t]).ToArray()); break;
                    case VariableDefinition variable: il.Emit(op, (short)variable.Index); break;
                    case ParameterDefinition parameter: il.Emit(op, (short)parameter.Sequence); break;
                    case ConstructorInfo constructor: il.Emit(op, constructor); break;
                    case MethodInfo called: il.Emit(op, called); break;
                    case FieldInfo field: il.Emit(op, field); break;
                    case Type type: il.Emit(op, type); break;
                    case string text: il.Emit(op, text); break;
                    case sbyte value: il.Emit(op, value); break;
                    case int value: il.Emit(op, value); break;
                    case long value: il.Emit(op, value); break;
                    case float value: il.Emit(op, value); break;
                    case double value: il.Emit(op, value); break;
                    // Operand kinds not listed above throw here, where MonoMod's emitter handles
                    // them.
                    default: throw new NotSupportedException($"{instr.OpCode} {operand}");
                }
            }
            return dm;
        }
    }

    public class ILCursor
    {
        static readonly List<Delegate> delegates = new List<Delegate>();

        public ILContext Context { get; }
        public int Index { get; set; }
        public Instruction Next => Index < Context.Instrs.Count ? Context.Instrs[Index] : null;

        public ILCursor(ILContext context) => Context = context;

        public bool TryGotoNext(MoveType moveType, params Func<Instruction, bool>[] predicates)
        {
            var instrs = Context.Instrs;
            for (int i = Index; i + predicates.Length <= instrs.Count; i++)
            {
                if (predicates.Select((match, k) => match(instrs[i + k])).All(matched => matched))
                {
                    Index = moveType == MoveType.After ? i + predicates.Length : i;
                    return true;
                }
            }
            return false;
        }

        public ILCursor GotoNext(MoveType moveType, params Func<Instruction, bool>[] predicates)
        {
            if (!TryGotoNext(moveType, predicates)) throw new KeyNotFoundException("No matching instructions.");
            return this;
        }

        public ILLabel DefineLabel() => new ILLabel();

        public ILLabel MarkLabel() => MarkLabel(DefineLabel());

        public ILLabel MarkLabel(ILLabel label)
        {
            label.Target = Next;
            return label;
        }

        public ILCursor Emit(OpCode opcode) => Insert(opcode, null);

        public ILCursor Emit(OpCode opcode, ILLabel label) => Insert(opcode, label);

        /// <summary>
        /// Emits a call that passes what the stack holds for T's parameters to <paramref name="cb"/>.
        /// </summary>
        public ILCursor EmitDelegate<T>(T cb) where T : Delegate
        {
            MethodInfo invoke = typeof(T).GetMethod("Invoke");
            Type[] parameters = invoke.GetParameters().Select(p => p.ParameterType).ToArray();
            var invoker = new SRE.DynamicMethod("EmitDelegate" + delegates.Count, invoke.ReturnType, parameters, typeof(ILCursor), true);
            SRE.ILGenerator il = invoker.GetILGenerator();
            il.Emit(SRE.OpCodes.Ldsfld, typeof(ILCursor).GetField(nameof(delegates), BindingFlags.NonPublic | BindingFlags.Static));
            il.Emit(SRE.OpCodes.Ldc_I4, delegates.Count);
            il.Emit(SRE.OpCodes.Callvirt, typeof(List<Delegate>).GetProperty("Item").GetGetMethod());
            il.Emit(SRE.OpCodes.Castclass, typeof(T));
            for (short i = 0; i < parameters.Length; i++)
                il.Emit(SRE.OpCodes.Ldarg, i);
            il.Emit(SRE.OpCodes.Callvirt, invoke);
            il.Emit(SRE.OpCodes.Ret);
            delegates.Add(cb);
            var reference = new MethodReference(invoker.Name, Context.Method.Module.TypeSystem.Void);
            ILContext.invokers[reference] = invoker;
            return Insert(OpCodes.Call, reference);
        }

        ILCursor Insert(OpCode opcode, object operand)
        {
            Instruction instr = Instruction.Create(OpCodes.Nop);
            instr.OpCode = opcode;
            instr.Operand = operand;
            Context.Instrs.Insert(Index++, instr);
            return this;
        }
    }

    public static class ILPatternMatchingExt
    {
        static bool Is(MemberReference member, Type type, string name) =>
            member != null && member.DeclaringType.FullName == type.FullName.Replace('+', '/') && (name == null || member.Name == name);

        public static bool MatchLdarg(this Instruction instr, int value) => instr.OpCode.Code switch
        {
            Code.Ldarg_0 or Code.Ldarg_1 or Code.Ldarg_2 or Code.Ldarg_3 => instr.OpCode.Code - Code.Ldarg_0 == value,
            Code.Ldarg_S or Code.Ldarg => ((ParameterDefinition)instr.Operand).Sequence == value,
            _ => false,
        };

        public static bool MatchLdfld<T>(this Instruction instr, string name) =>
            instr.OpCode.Code == Code.Ldfld && Is(instr.Operand as FieldReference, typeof(T), name);

        public static bool MatchLdsfld<T>(this Instruction instr, string name) =>
            instr.OpCode.Code == Code.Ldsfld && Is(instr.Operand as FieldReference, typeof(T), name);

        public static bool MatchStfld<T>(this Instruction instr, string name) =>
            instr.OpCode.Code == Code.Stfld && Is(instr.Operand as FieldReference, typeof(T), name);

        public static bool MatchNewobj<T>(this Instruction instr) =>
            instr.OpCode.Code == Code.Newobj && Is(instr.Operand as MethodReference, typeof(T), null);
    }
}
