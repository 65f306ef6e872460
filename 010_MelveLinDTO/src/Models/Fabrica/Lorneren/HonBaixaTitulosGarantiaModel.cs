/*
 * Data for a request checked with DataAnnotations. HonBaixaTituloGarantiaRequestModel bundles
 * Empresa, Revenda, Usuario and a DateTime with two Required lists: TitulosBaixar of
 * HonMovimentoModel and ParametrosTitulos of HonParametrosTitulosBaixarModel.
 * HonBaixaTituloGarantia2RModel is a flat row in which every field, including dates and amounts,
 * is a string.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Fabrica.Lorneren
{
    public class HonBaixaTituloGarantia2RModel
    {
        public string DealerNumber { get; set; }
        public string DataPagamento { get; set; }
        public string Documento { get; set; }
        public string Historico { get; set; }
        public string Valor { get; set; }
        public string DebitoCredito { get; set; }
        public string DataMovimento { get; set; }
        public string Status { get; set; }
    }

    public class HonBaixaTituloGarantiaRequestModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int Usuario { get; set; }
        public DateTime dataLiberacaoPagamento { get; set; }

        /// <summary>
        /// Required on a list only rejects null, so an empty list still passes validation.
        /// </summary>
        [Required]
        public List<HonMovimentoModel> TitulosBaixar { get; set; }

        [Required]
        public List<HonParametrosTitulosBaixarModel> ParametrosTitulos { get; set; }
    }

    public class HonParametrosTitulosBaixarModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        /// <summary>
        /// TipoDocumento must be one or two characters long and match one of the eight listed codes
        /// in full. For example, "CR" passes but "CRX" or "cr" fails, and failure shows the
        /// Portuguese message. Null gets past the pattern but is stopped by Required.
        /// </summary>
        [Required]
        [StringLength(2, MinimumLength = 1),
        RegularExpression("^(CR|CP|AP|AR|BS|BE|BP|BR)$", ErrorMessage = "Confira os valores possíveis para o TipoDocumento.")]
        public string TipoDocumento { get; set; }
        public string TipoCobranca { get; set; }
        public int Banco { get; set; }
        public int Grupo { get; set; }
        public int Transacao { get; set; }
        public int? Departamento { get; set; }
        public int? BancoClienteFornecedor { get; set; }
        public int? OrigemPagamento { get; set; }
    }
}
