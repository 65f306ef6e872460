/*
 * Nests answers three deep: RespondeVerificacaoProcessoRequest holds
 * MontaChecklistVerificacaoProcessoResult groups, each keyed by an optional CodigoOportunidade and
 * holding ResponderDealerConsulta rows.
 */
using System.Collections.Generic;

namespace MelveLin.DTO.Models.CRM.Compartilhado
{
    public class ResponderDealerConsulta
    {
        public int CodigoProcesso { get; set; }
        public int? CodigoOportunidade { get; set; }
        public int CodigoPergunta { get; set; }
        public string DescPergunta { get; set; }
        public string DescOportunidade { get; set; }
        public string DescProcesso { get; set; }
        /// <summary>
        /// Resposta is a nullable char, so a row can be sent without an answer, and nothing here
        /// limits which characters are allowed.
        /// </summary>
        public char? Resposta { get; set; }
    }

    public class MontaChecklistVerificacaoProcessoResult
    {
        public int? CodigoOportunidade { get; set; }
        public string DescOportunidade { get; set; }
        public List<ResponderDealerConsulta> ListaPergunta { get; set; }
    }

    public class RespondeVerificacaoProcessoRequest
    {
        /// <summary>
        /// Respostas has no initializer and is null unless the body supplies it.
        /// </summary>
        public List<MontaChecklistVerificacaoProcessoResult> Respostas { get; set; }

        public int Empresa { get; set; }
        public int Revenda { get; set; }

        public int Ano { get; set; }
        public int Mes { get; set; }
        public int CodigoProcesso { get; set; }
    }
}
