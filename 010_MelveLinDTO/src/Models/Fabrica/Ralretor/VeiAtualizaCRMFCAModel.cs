/*
 * Update record for a contact's lead: company keys, contact, status, user, reason, client,
 * product, chassis, seller and scheduling data. Only some properties carry Column attributes, and
 * those map to names unlike the property's own.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Fabrica.Ralretor
{
    public class VeiAtualizaCRMFCAModel
    {
        public int Empresa { get; set; }

        public int Revenda { get; set; }

        public long Contato { get; set; }

        [Column("STATUS_LEAD")]
        public int CodigoStatus { get; set; }

        public int Usuario { get; set; }

        [Column("COD_MOTIVO_LEAD")]
        public int CodigoMotivo { get; set; }

        [Column("PROVIDENCIA")]
        public int Providencia { get; set; }

        public int FormaContato { get; set; }

        public int Cliente { get; set; }

        [Column("PRODUTO_COMPRADO")]
        public string ProdutoComprado { get; set; }

        public string Chassi { get; set; }


        /// <summary>
        /// Descricao maps to the ALFA_AUX_3 column, so renaming the property does not change which
        /// column holds the data.
        /// </summary>
        [Column("ALFA_AUX_3")]
        public string Descricao { get; set; }

        [Column("ID_VENDEDOR_LANRERIA")]
        // identificação do vendedor com a montadora (Login ou código vendedor)
        public string Vendedor { get; set; }

        [Column("VENDEDOR_AGENDAMENTO")]
        public string Agendador { get; set; }


        /// <summary>
        /// DtaAgendamento is the only nullable value, so a record without a scheduled date leaves
        /// it null.
        /// </summary>
        public DateTime? DtaAgendamento { get; set; }

    }
}
