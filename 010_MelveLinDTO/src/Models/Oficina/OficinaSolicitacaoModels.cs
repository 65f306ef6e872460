/*
 * Describes oficina requests with their part and service lines. A return wrapper holds the list of
 * requests and overall totals; each request holds its own part and service lists and totals; each
 * line repeats the request's keys and adds a NumeroLancamento. No code here computes any total, so
 * whoever fills these objects must keep the sums in line with the lists. The constructors create
 * the lists empty, so they are null only if a caller sets them so.
 */
using System;
using System.Collections.Generic;

namespace MelveLin.DTO.Models.Oficina
{
    public class RetornoOficinaSolicitacaoModels
    {
        /// <summary>
        /// Starts with an empty list so callers can add requests without a null check.
        /// </summary>
        public RetornoOficinaSolicitacaoModels()
        {
            OficinaSolicitacao = new List<OficinaSolicitacaoModels>();
        }

        public List<OficinaSolicitacaoModels> OficinaSolicitacao { get; set; }
        /// <summary>
        /// float keeps only about seven significant digits, so 1234567.89f is held as 1234567.875.
        /// </summary>
        public float TotalPecas { get; set; }
        /// <summary>
        /// The names differ from the request model: TotalPecasLiquidas and TotalServicoLiquido
        /// here, against TotalPecasLiquido and TotalServicosLiquido there. Mapping code must pair
        /// them by hand.
        /// </summary>
        public float TotalPecasLiquidas { get; set; }
        public float TotalServico { get; set; }
        public float TotalServicoLiquido { get; set; }
        public float Total { get; set; }
        public float TotalLiquido { get; set; }
    }

    public class OficinaSolicitacaoModels
    {
        /// <summary>
        /// Both line lists start empty, so a request without parts or services has empty lists, not
        /// null ones.
        /// </summary>
        public OficinaSolicitacaoModels()
        {
            this.Pecas = new List<OficinaSolicitacaoPecaModels>();
            Servicos = new List<OficinaSolicitacaoServicoModels>();
        }

        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int Contato { get; set; }
        public int NumeroSolicitacao { get; set; }
        public int NumeroOrcamento { get; set; }
        public string DescricaoSolicitacao { get; set; }
        public int Situacao { get; set; }
        public string TipoServicoOS { get; set; }
        public string TipoServico { get; set; }
        public DateTime DataProcessamento { get; set; }
        public List<OficinaSolicitacaoPecaModels> Pecas { get; set; }
        public List<OficinaSolicitacaoServicoModels> Servicos { get; set; }
        public float TotalPecas { get; set; }
        public float TotalPecasLiquido { get; set; }
        public float TotalServicos { get; set; }
        public float TotalServicosLiquido { get; set; }
        public float Total { get; set; }
        public float TotalLiquido { get; set; }
    }

    public class OficinaSolicitacaoPecaModels
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int Contato { get; set; }
        public int NumeroSolicitacao { get; set; }
        /// <summary>
        /// Empresa, Revenda, Contato and NumeroSolicitacao repeat the parent request's keys, so a
        /// line can be matched to its request without the parent object.
        /// </summary>
        public int NumeroLancamento { get; set; }
        public int ItemEstoque { get; set; }
        public string DescricaoPeca { get; set; }
        public float Quantidade { get; set; }
        public float ValorUnitario { get; set; }
        /// <summary>
        /// Both ValorDesconto and PercentualDesconto are stored, and nothing here derives one from
        /// the other.
        /// </summary>
        public float ValorDesconto { get; set; }
        public float PercentualDesconto { get; set; }
        /// <summary>
        /// An unset char is '\0', not a letter.
        /// </summary>
        public char Aprovacao { get; set; }
    }

    public class OficinaSolicitacaoServicoModels
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int Contato { get; set; }
        public int NumeroSolicitacao { get; set; }
        public int NumeroLancamento { get; set; }
        public int Servico { get; set; }
        public float Quantidade { get; set; }
        public float ValorUnitario { get; set; }
        public float ValorDesconto { get; set; }
        public float PercentualDesconto { get; set; }
        /// <summary>
        /// The name is Desricao, not DescricaoPeca as on the part line, and code and name-based
        /// binding must use this exact spelling.
        /// </summary>
        public string Desricao { get; set; }
        public char Aprovacao { get; set; }
    }
}
