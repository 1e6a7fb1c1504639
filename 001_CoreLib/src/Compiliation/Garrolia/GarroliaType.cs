/*
 * Describes a runtime type and the methods that can be called on it, with type checks around
 * delegate calls. Method wraps a delegate and, on invocation, demands an exact match between each
 * argument's runtime type and the declared parameter InstanceType. The result must likewise match
 * the return type's InstanceType, and a null InstanceType there stands for no value. MethodTable
 * groups Method objects by name and refuses Invoke until SealTable has been called.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace CoreLib.Compiliation.Garrolia
{
    public class GarroliaType
    {
        public GarroliaType()
        {
        }

        public GarroliaType BaseType { get; private set; }
        public Type InstanceType { get; private set; }
        public bool IsSealed { get; private set; }

        public class OperationTable
        {
            public OperationTable()
            {
            }
        }

        public class MethodTable
        {
            private bool isSealed;
            /// <summary>
            /// Each name maps to a list, so several Method objects can share one name.
            /// </summary>
            private Dictionary<string, List<Method>> methods = new Dictionary<string, List<Method>>();

            public MethodTable()
            {
            }

            public void SealTable()
            {
                this.isSealed = true;
            }

            public void Invoke()
            {
                // Any call made before SealTable throws.
                if (!this.isSealed)
                    throw new GarroliaException();
            }
        }

        public class Method
        {
            private Delegate method;
            public GarroliaType ReturnType { get; private set; }
            public ReadOnlyCollection<GarroliaType> Parameters { get; private set; }
            public string Name { get; private set; }

            public Method(string name, GarroliaType returnType, List<GarroliaType> parameters, Delegate method)
            {
                this.Name = name;
                this.ReturnType = returnType;
                // ReadOnlyCollection wraps the caller's list rather than copying it, so later
                // changes to that list show up here.
                this.Parameters = new ReadOnlyCollection<GarroliaType>(parameters);
                this.method = method;
            }

            public object InvokeMethod(params object[] parameters)
            {
                // The argument count must equal the parameter count exactly.
                if (this.Parameters.Count != parameters.Length)
                    throw new GarroliaException();

                // The comparison is exact type equality, so a subclass or a different numeric type
                // fails. For example, a boxed int passed for a parameter whose InstanceType is
                // long throws.
                for (int i = 0; i < parameters.Length; i++)
                {
                    // A null argument throws here from GetType rather than as a GarroliaException.
                    if (this.Parameters[i].InstanceType != parameters[i].GetType())
                        throw new GarroliaException();
                }

                // Any exception from the delegate comes out of DynamicInvoke wrapped in a
                // TargetInvocationException.
                var result = this.method.DynamicInvoke(parameters);
                // A null result is accepted only when the return type has no InstanceType.
                if (result == null && this.ReturnType.InstanceType == null)
                    return null;

                // A result of a derived type is rejected, just as arguments are.
                if (result != null && result.GetType() == this.ReturnType.InstanceType)
                    return result;
                else
                    throw new GarroliaException();
            }
        }
    }
}
