/*
 * Carries the data for a proposal's return screen: a header with the proposal's numbers, names and
 * one-letter flags, plus lists of lost-sale reasons, return rows, and income and expense accounts.
 */
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.VeiculoCompartilhado;
using System.Collections.Generic;

namespace MelveLin.DTO.Models.Veiculo
{
    /// <summary>
    /// No list is created here, so each list is null until a caller assigns it; the income and
    /// expense lists share one element type.
    /// </summary>
    public class ManutencaoRetornoFIModel
    {
        public CabecalhoPropostaFIModel CabecalhoProposta { get; set; }
        public List<ComboGerMotivo> MotivoVendaPerdidaLista { get; set; }
        public List<PropostaVeiRetornoFIModel> PropostaVeiRetornoFILista { get; set; }
        public List<ContaRetornoFIModel> ReceitasPropostaFILista { get; set; }
        public List<ContaRetornoFIModel> DespesasPropostaFILista { get; set; }
    }

    /// <summary>
    /// Cliente is the only nullable number; the three char flags are '\0' until set.
    /// </summary>
    public class CabecalhoPropostaFIModel
    {
        public int? Cliente { get; set; }

        public int Proposta { get; set; }

        public int Negociacao { get; set; }

        public int Bonus { get; set; }

        public int RevendaOrigem { get; set; }

        public int Vendedor { get; set; }

        public string Veiculo { get; set; }

        public string NomeVendedor { get; set; }

        public string NomeCliente { get; set; }

        public string DesModelo { get; set; }

        public char Localizacao { get; set; }

        public char AceitaLancamento { get; set; }

        public char Cancelada { get; set; }
    }
}
