using System.Collections.Generic;
using Newtonsoft.Json;

namespace MelveLin.DTO.Models.Veiculo
{


    /// <summary>
    /// Input for loading payment conditions. ValorProposta is the amount the conditions are
    /// measured against.
    /// </summary>
    public class InicializaCondicaoPagamentoPropostasRequest
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int Proposta { get; set; }
        public decimal ValorProposta { get; set; }
    }


    public class InicializaCondicaoPagamentoPropostasResult
    {
        public List<RetornaCondicaoPagamentoConsultaPropostaModel> ListaCondicaoPagamento { get; set; }
        public SaldoAPagarModel SaldoAPagarModel { get; set; }
    }

    /// <summary>
    /// The Ad, Ct and Ch "already used" values are carried as strings, and their format is set
    /// wherever they are filled in.
    /// </summary>
    public class SaldoAPagarModel
    {
        public string AdJaUtilizados { get; set; }
        public string AdJaUtilizadosLista { get; set; }
        public string CtJaUtilizados { get; set; }
        public string ChJaUtilizados { get; set; }
        /// <summary>
        /// The balance still left to pay after the conditions already applied.
        /// </summary>
        public decimal SaldoRestante { get; set; }
    }

}
