/*
 * Gathers what a client screen needs in one object: the client record with its individual or
 * company data, segment and profession lookup lists, credit situation, last invoice, suspension
 * flag and text, condutor data, contact hours, and flags for which fields and condutor buttons are
 * enabled. No constructor exists, so the lists and nested models start null.
 */
using MelveLin.DTO.Models.Faturamento;

namespace MelveLin.DTO.Results.Faturamento
{
    public class ObterClienteResult
    {
        public FatClienteModel Cliente { get; set; }

        public FatPessoaFisicaModel PessoaFisica { get; set; }

        public FatPessoaJuridicaModel PessoaJuridica { get; set; }

        public bool PermiteAlterarCliente { get; set; }

        public bool PermiteAlterarDadosCliente { get; set; }

        public bool PermiteAlterarCpf { get; set; }

        public List<FatSegmentoModel> ListaSegmentos { get; set; }

        public List<ProfissaoItemListaResult> ListaProfissao { get; set; }

        /// <summary>
        /// Nullable long, so a missing condutor is null rather than zero.
        /// </summary>
        public long? Condutor { get; set; }

        public SituacaoCreditoCliente SituacaoCreditoCliente { get; set; }

        public string UltimaNotaFiscal { get; set; }

        public bool VendaSuspensa { get; set; }

        public string TxtVendaSuspensa { get; set; }

        public bool PrincipalCondutor { get; set; }

        public bool PrincipalCondutorEnabled { get; set; }
        
        public bool BotaoIncluirCondutorEnabled { get; set; }
        
        public bool BotaoExcluirCondutorEnabled { get; set; }

        public DateTime? DtaContatoHorarioIni { get; set; }

        public DateTime? DtaContatoHorarioFim { get; set; }
    }
}
