/*
 * Collects validation results: each Validacion check runs against a single value, and each failure
 * adds an Error MensajeValidacion. Valido becomes false once any Error is recorded and never
 * returns to true on the same instance.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace Intranet
{
    public class MensajeValidacion
    {
        public enum TipoMensajeValidacion
        {
            OK,
            Error,
            Warning
        }
        public TipoMensajeValidacion Tipo { get; set; }
        public String Texto { get; set; }
    }

    public class Validacion
    {
        public List<MensajeValidacion> Mensajes = new List<MensajeValidacion>();
        public bool Valido = true;

        /// <summary>
        /// A duplicate type-and-text pair is stored only once, but an Error always clears Valido
        /// even when its message was already present.
        /// </summary>
        public void nuevoMensajeValidacion(MensajeValidacion.TipoMensajeValidacion tipo, String mensaje)
        {
            //// comprobamos que no exista ese mismo mensaje antes para no ponerlo 2 veces si sería el caso
            if (Mensajes.FindAll(x => x.Tipo == tipo && x.Texto == mensaje).Count == 0)
            {
                Mensajes.Add(new MensajeValidacion { Tipo = tipo, Texto = mensaje });
            }
            if (tipo == MensajeValidacion.TipoMensajeValidacion.Error)
            {
                Valido = false;
            }
        }
        
        public bool Requerido(String valor, string mensaje_error)
        {
            bool result = !String.IsNullOrEmpty(valor);
            if (!result)
            {
                nuevoMensajeValidacion(MensajeValidacion.TipoMensajeValidacion.Error, mensaje_error);
            }
            return result;
        }

        /// <summary>
        /// Null or empty input passes this check; rejecting an empty value is left to Requerido.
        /// </summary>
        public bool Email(String valor, string mensaje_error)
        {
            bool result = true;
            if (!string.IsNullOrEmpty(valor))
            {
                Regex er = new Regex("^([a-zA-Z0-9_\\.\\-\\+])+\\@(([a-zA-Z0-9\\-])+\\.)+([a-zA-Z0-9]{2,4})+$");
                result = er.IsMatch(valor);
                if (!result)
                {
                    nuevoMensajeValidacion(MensajeValidacion.TipoMensajeValidacion.Error, mensaje_error);
                }
            }
            return result;

        }

    }
}
