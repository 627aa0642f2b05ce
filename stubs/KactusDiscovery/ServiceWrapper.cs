// Stand-in for ServiceWrapper<T> of the discovery library, which can't be had here: it builds the
// session channel to the application server at net.tcp://{host}:{port}/{contract name}.
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.ServiceModel;
using System.ServiceModel.Description;

namespace KactusDiscovery
{
    public class ServiceWrapper<T>
    {
        public T Channel { get; private set; }

        public ServiceWrapper(string host, string port)
        {
            var factory = new ChannelFactory<T>(new NetTcpBinding(SecurityMode.None),
                "net.tcp://" + host + ":" + port + "/" + typeof(T).Name);
            AddObjectArrayKnownType(factory.Endpoint.Contract);
            Channel = factory.CreateChannel();
        }

        /// <summary>
        /// Lets every operation of the contract carry object[] inside object values. Mono ignores
        /// ServiceKnownType on synchronous operations, so the serializer is given the type itself.
        /// </summary>
        public static void AddObjectArrayKnownType(ContractDescription contract)
        {
            foreach (OperationDescription operation in contract.Operations)
            {
                operation.Behaviors.Remove<DataContractSerializerOperationBehavior>();
                operation.Behaviors.Add(new ObjectArraySerializerBehavior(operation));
            }
        }

        class ObjectArraySerializerBehavior : DataContractSerializerOperationBehavior
        {
            public ObjectArraySerializerBehavior(OperationDescription operation) : base(operation)
            {
            }

            public override XmlObjectSerializer CreateSerializer(Type type, string name, string ns, IList<Type> knownTypes)
            {
                return base.CreateSerializer(type, name, ns, new List<Type>(knownTypes) { typeof(object[]) });
            }
        }
    }
}
