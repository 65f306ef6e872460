using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace MelveLin.DTO.Models.Veiculo
{
    /// <summary>
    /// Result row of the financial proposal query. The [JsonIgnore] members are left out of JSON
    /// output, so clients never receive them.
    /// </summary>
    public class ConsultaFinanceiraPropostaModel
    {
        
            public int Empresa { get; set; }
            public int Revenda { get; set; }
            public int Proposta { get; set; }
            public DateTime DtaEmissao { get; set; }
            public string TipoVenda { get; set; }
            public string Modelo { get; set; }
            public string Placa { get; set; }
            public char? NovoUsado { get; set; }
            public string FlagPre { get; set; }
            public string Cliente { get; set; }
            public string Vendedor { get; set; }
            /// <summary>
            /// NFVenda is not nullable and so defaults to 0 when no invoice exists, while DtEmissao
            /// can stay null.
            /// </summary>
            public Int64 NFVenda { get; set; }
            public DateTime? DtEmissao { get; set; }

            /// <summary>
            /// Left out of serialized responses but still available to server-side code.
            /// </summary>
            [JsonIgnore]
            public Int64? NumeroNotaFiscal { get; set; }

            [JsonIgnore]
            public DateTime? DataEntradaSaida { get; set; }

            [JsonIgnore]
            public Int64? NumeroVenda { get; set; }

            [JsonIgnore]
            public DateTime? DataVenda { get; set; }
            public string Veiculo { get; set; }
            public decimal Valor { get; set; }
            public decimal ValorPago { get; set; }
            public decimal ValorAReceber { get; set; }
            public char AprGerencial { get; set; }
            public char AprFianceira { get; set; }
            public char Situacao { get; set; }
            public string DesSituacao { get; set; }
            public string Sit { get; set; }
            public char Flag { get; set; }
            public char LibPortaria { get; set; }
            public DateTime? PrevEntVeiculo { get; set; }
            public int Operacao { get; set; }
            public string Chassi { get; set; }
            public int UsuarioVendedor { get; set; }
            public Int64 Contato { get; set; }
            public int Negociacao { get; set; }
            /// <summary>
            /// Payments of this proposal. It stays null unless it is filled in.
            /// </summary>
            public List<PagamentoPropostaModel> Pagamentos { get; set; }
    }
}
