/*
 * One schedule entry for a contact and client. It holds a status, a description, the contact and
 * next-contact dates, reception scores and the purchase interests recorded for it.
 */
using System;
using System.Collections.Generic;

namespace MelveLin.DTO.Models.Mobile
{
    public class MaquinaMobileAgendaModel
    {
        public int Empresa { get; set; }

        public int Revenda { get; set; }

        public long Contato { get; set; }

        public int Cliente { get; set; }

        public string StatusAgendaContato { get; set; }

        public string Descricao { get; set; }

        /// <summary>
        /// Only the next-contact date is nullable; DtaContato reads DateTime.MinValue when never
        /// set.
        /// </summary>
        public DateTime? DtaNovoContato { get; set; }

        public DateTime DtaContato { get; set; }

        public int? Receptividade { get; set; }

        public int? UltimaReceptividade { get; set; }

        /// <summary>
        /// This is a public field, not a property, so reflection over properties alone won't list
        /// it. It starts empty, so callers can Add without a null check.
        /// </summary>
        public List<MaquinaMobileInteresseCompraModel> InteressesCompra = new List<MaquinaMobileInteresseCompraModel>();
    }
}
