/*
 * Search criteria for evaluations. Only Empresa is non-nullable, and every other criterion is a
 * nullable value or a string that can stay null, so a caller can send any subset. The model years
 * are strings here, while VeiAvaliacaoModelSimplificado uses int? for them.
 */
using MelveLin.Utils.Model;
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Veiculo
{
    public class ConsultaAvaliacao
    {
        /// <summary>
        /// RequiredAttribute only rejects null, and an Int32 is never null, so an omitted company
        /// arrives as 0 and still passes.
        /// </summary>
        [Required]
        public Int32 Empresa { get; set; }
        public Int32? Revenda { get; set; }

        public String Cnpj { get; set; }
        public String Chassi { get; set; }
        public Int32? Avaliacao { get; set; }

        /// <summary>
        /// The 7-character cap matches the Placa limit in the other evaluation models.
        /// </summary>
        [MaxLength(7)]
        public String Placa { get; set; }
        public Int32? Cliente { get; set; }
        public String SelRegistroCategoriaCliente { get; set; }
        public Int32? Situacao { get; set; }

        /// <summary>
        /// Each date bound is nullable on its own, so one side of a range can be set without the
        /// other.
        /// </summary>
        public DateTime? DtaAvaliacaoBase { get; set; }
        public DateTime? DtaAvaliacaoFinal { get; set; }

        public DateTime? DtaValidadeBase { get; set; }
        public DateTime? DtaValidadeFinal { get; set; }

        public String SelRegistroAvaliador { get; set; }
        public String SelRegistroDepartamento { get; set; }
        public String SelRegistroVendedor { get; set; }
        public String SelRegistroEmpresaRevenda { get; set; }
        public String Modelo { get; set; }
        public String AnoFabricacao { get; set; }
        public String AnoModelo { get; set; }
        public String SelRegistroCodigoFiltroTipo { get; set; }
        public String AvaliacaoSelrozo { get; set; }

    }
}
