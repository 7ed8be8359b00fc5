/*
 * Writes a JSON snapshot of a request object to the trace through TraceLog.GrabaTrace under the
 * given user, prefixed with the option text and "//". The nested resolver leaves out properties
 * whose serialized names begin with "Clave". It returns true when serialization and the trace call
 * finish. If either throws, it records an error trace and an error-log entry and returns false.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using System;
using System.Reflection;

namespace webapiControl.Clases
{
    public class LogClaseObjeto
    {
        public bool TestigoObjeto<T>(T objectRequest, string pUsuario, string pOpcion)
        {
            TraceLog logController = new TraceLog();

            string mensajeError = String.Empty;

            string testigoTrace = String.Empty;

            try
            {
                testigoTrace = pOpcion + "//" + JsonConvert.SerializeObject(objectRequest, new JsonSerializerSettings { ContractResolver = new OcultaClaveResolver() });

                logController.GrabaTrace(pUsuario, testigoTrace);

                return true;
            }
            catch (Exception ex)
            {
                mensajeError = pOpcion + "//ERROR[" + ex.Message + "]";

                // If serialization threw, testigoTrace is still empty, so the error trace carries
                // only the message.
                logController.GrabaTrace(pUsuario, testigoTrace, true, mensajeError);

                logController.GrabaError(mensajeError);

                return false;
            }
        }

        // Las claves no se escriben en la traza
        private class OcultaClaveResolver : DefaultContractResolver
        {
            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
            {
                JsonProperty property = base.CreateProperty(member, memberSerialization);

                if (property.PropertyName != null && property.PropertyName.StartsWith("Clave", StringComparison.OrdinalIgnoreCase))
                    property.ShouldSerialize = instance => false;

                return property;
            }
        }
    }
}
