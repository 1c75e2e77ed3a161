// Stand-in for the Kactus application server, for running and testing KNmNccon: it serves the
// IKNmNcconWCF contract over net.tcp under Mono's WCF and answers each call from what it receives.
// Mono's DataContract formatter ignores [ServiceKnownType], so the endpoint takes every call as a raw
// Message, finds the IKNmNcconWCF method by its Action and reads and writes the parts itself.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.Text;
using System.Xml;
using KNmNcconBD.ServiceReference;

namespace KNmNcconWCF
{
    [ServiceContract(Namespace = "http://kactus", SessionMode = SessionMode.Required)]
    public interface IKNmNcconWCFMessage
    {
        [OperationContract(Action = "*", ReplyAction = "*")]
        Message Call(Message request);
    }

    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerSession)]
    public class AppServer : IKNmNcconWCFMessage
    {
        const string Ns = "http://kactus";
        string user;
        object company;

        static DataContractSerializer Serializer(Type type, string name)
        {
            return new DataContractSerializer(type.IsByRef ? type.GetElementType() : type, name, Ns, new[] { typeof(object[]) });
        }

        static string Join(object[] items)
        {
            return string.Join(",", items.Select(x => x is object[] ? "[" + Join((object[])x) + "]" : x + ""));
        }

        public Message Call(Message request)
        {
            MethodInfo method = typeof(IKNmNcconWCF).GetMethods().First(m => m.GetCustomAttribute<OperationContractAttribute>().Action == request.Headers.Action);
            ParameterInfo[] parts = method.GetParameters();
            var values = parts.ToDictionary(p => p.Name, p => (object)null);
            XmlDictionaryReader reader = request.GetReaderAtBodyContents();
            reader.ReadStartElement(method.Name, Ns);
            while (reader.IsStartElement())
                values[reader.LocalName] = Serializer(parts.First(p => p.Name == reader.LocalName).ParameterType, reader.LocalName).ReadObject(reader);

            string result = method.Name + "Result";
            var replies = new Dictionary<string, object>();
            if (method.Name == "ProgramLogin")
            {
                object[] data = values["pDataIN"] as object[];
                string login = data != null && data.Length > 0 ? data[0] as string : null;
                bool refused = string.IsNullOrEmpty(login);
                if (!refused)
                    user = login;
                replies[result] = refused ? 1 : 0;
                replies["pDataOUT"] = refused ? null : new object[] { user };
                replies["pStError"] = refused ? "El usuario es obligatorio" : "";
            }
            else if (user == null) // Mono sends no reply for a FaultException thrown here, so the fault is written as the reply
                return Message.CreateMessage(request.Version, MessageFault.CreateFault(new FaultCode("Sender"), "La sesion no ha ingresado: llame ProgramLogin antes de " + method.Name), "http://www.w3.org/2005/08/addressing/soap/fault");
            if (method.Name == "AsignaEmpresa")
                company = ((object[])values["pDataIN"])[0];
            if (method.Name == "AS_ApplyUpdates")
            {
                replies[result] = null;
                replies["ErrorCount"] = 0;
            }

            object[] answer = new object[] { method.Name, user, company }.Concat(parts.Where(p => !p.IsOut).Select(p => values[p.Name])).ToArray();
            if (method.Name == "AS_GetProviderNames")
                replies[result] = Join(answer);
            if (method.ReturnType == typeof(void) && !parts.Any(p => p.ParameterType.IsByRef))
                Console.WriteLine(Join(answer));
            return Reply(request.Version, method, answer, replies);
        }

        // Writes <{Method}Response> with <{Method}Result> and each out and ref part: a given reply, else the answer,
        // its length for an int, "" for a string and the server's now for a date.
        static Message Reply(MessageVersion version, MethodInfo method, object[] answer, Dictionary<string, object> replies)
        {
            var body = new StringBuilder();
            using (XmlWriter writer = XmlWriter.Create(body, new XmlWriterSettings { OmitXmlDeclaration = true }))
            {
                writer.WriteStartElement(method.Name + "Response", Ns);
                var outputs = method.GetParameters().Where(p => p.ParameterType.IsByRef).Select(p => Tuple.Create(p.Name, p.ParameterType.GetElementType()));
                if (method.ReturnType != typeof(void))
                    outputs = new[] { Tuple.Create(method.Name + "Result", method.ReturnType) }.Concat(outputs);
                foreach (var output in outputs)
                {
                    object value;
                    if (!replies.TryGetValue(output.Item1, out value))
                        value = output.Item2 == typeof(int) ? answer.Length : output.Item2 == typeof(string) ? "" : output.Item2 == typeof(DateTime) ? DateTime.Now : (object)answer;
                    Serializer(output.Item2, output.Item1).WriteObject(writer, value);
                }
                writer.WriteEndElement();
            }
            return Message.CreateMessage(version, method.GetCustomAttribute<OperationContractAttribute>().ReplyAction, XmlReader.Create(new StringReader(body.ToString())));
        }
    }

    public static class Program
    {
        public static void Main(string[] args)
        {
            string address = "net.tcp://localhost:" + args[0] + "/KNmNcconWCF";
            var host = new ServiceHost(typeof(AppServer));
            host.AddServiceEndpoint(typeof(IKNmNcconWCFMessage), new NetTcpBinding(SecurityMode.None), address);
            host.Open();
            Console.WriteLine("KNmNcconWCF stand-in listening at " + address);
            Console.ReadLine();
            host.Close();
        }
    }
}
