// Stand-in for Netcode for GameObjects' IL post-processing. Every method of the assembly marked
// [ServerRpc] or [ClientRpc] gets a prologue that hands the call to RpcRouter.Route (in the Netcode
// stand-in); when Route returns true the call was sent elsewhere and the body is skipped. An
// assembly is woven once: a marker type records it, so an incremental build doesn't weave twice.
using System;
using System.IO;
using System.Linq;
using Mono.Cecil;
using Mono.Cecil.Cil;

namespace Unity.Netcode.Weaver
{
    public static class Program
    {
        const string MARKER = "<RpcWoven>";

        public static int Main(string[] pArgs)
        {
            if (pArgs.Length != 2)
            {
                Console.Error.WriteLine("usage: RpcWeaver <assembly to weave> <Stubs.dll>");
                return 2;
            }
            string lTarget = pArgs[0];
            DefaultAssemblyResolver lResolver = new DefaultAssemblyResolver();
            lResolver.AddSearchDirectory(Path.GetDirectoryName(Path.GetFullPath(pArgs[1])));
            bool lSymbols = File.Exists(Path.ChangeExtension(lTarget, ".pdb"));

            using ModuleDefinition lStubs = ModuleDefinition.ReadModule(pArgs[1]);
            using ModuleDefinition lModule = ModuleDefinition.ReadModule(lTarget, new ReaderParameters { ReadWrite = true, ReadSymbols = lSymbols, AssemblyResolver = lResolver });
            if (lModule.Types.Any(t => t.Name == MARKER)) return 0;

            MethodReference lRoute = lModule.ImportReference(lStubs.GetType("Unity.Netcode.RpcRouter").Methods.First(m => m.Name == "Route"));
            int lCount = 0;
            foreach (TypeDefinition lType in lModule.GetTypes().ToArray())
                foreach (MethodDefinition lMethod in lType.Methods)
                    if (lMethod.HasBody && lMethod.CustomAttributes.Any(a => a.AttributeType.FullName is "Unity.Netcode.ServerRpcAttribute" or "Unity.Netcode.ClientRpcAttribute"))
                    {
                        // Any method with a body and either attribute is woven, whatever its name
                        // or declaring class. Netcode for GameObjects' own post-processor reports
                        // an error for an RPC whose name lacks the ServerRpc or ClientRpc suffix.
                        Weave(lModule, lMethod, lRoute);
                        lCount++;
                    }

            lModule.Types.Add(new TypeDefinition("", MARKER, TypeAttributes.NotPublic | TypeAttributes.Abstract | TypeAttributes.Sealed, lModule.TypeSystem.Object));
            lModule.Write(new WriterParameters { WriteSymbols = lSymbols });
            Console.WriteLine("RpcWeaver: " + lCount + " RPC methods routed in " + Path.GetFileName(lTarget));
            return 0;
        }

        // if (RpcRouter.Route(this, "Name", new object[] { args })) return;
        static void Weave(ModuleDefinition pModule, MethodDefinition pMethod, MethodReference pRoute)
        {
            ILProcessor lIl = pMethod.Body.GetILProcessor();
            Instruction lFirst = pMethod.Body.Instructions[0];
            void Before(Instruction pInstruction) => lIl.InsertBefore(lFirst, pInstruction);

            Before(lIl.Create(OpCodes.Ldarg_0));
            Before(lIl.Create(OpCodes.Ldstr, pMethod.Name));
            Before(lIl.Create(OpCodes.Ldc_I4, pMethod.Parameters.Count));
            Before(lIl.Create(OpCodes.Newarr, pModule.TypeSystem.Object));
            for (int i = 0; i < pMethod.Parameters.Count; i++)
            {
                ParameterDefinition lParameter = pMethod.Parameters[i];
                Before(lIl.Create(OpCodes.Dup));
                Before(lIl.Create(OpCodes.Ldc_I4, i));
                Before(lIl.Create(OpCodes.Ldarg, lParameter));
                if (lParameter.ParameterType.IsValueType) Before(lIl.Create(OpCodes.Box, lParameter.ParameterType));
                Before(lIl.Create(OpCodes.Stelem_Ref));
            }
            Before(lIl.Create(OpCodes.Call, pRoute));
            Before(lIl.Create(OpCodes.Brfalse, lFirst));
            Before(lIl.Create(OpCodes.Ret));
        }
    }
}
