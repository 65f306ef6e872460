/*
 * Warranty service log categories 0 to 7, one per call, with 99 for errors.
 */
using System.ComponentModel;

namespace MelveLin.DTO.Models.SisLog
{
    public enum EnumListaOperacoesGarantiaClaraRennotia
    {
        /// <summary>
        /// Because it is 0, ConsultaVeiculoApiClara is also the value of an unassigned field, so a
        /// missing category logs as a vehicle lookup.
        /// </summary>
        [Description("Consulta de Veículo na API Clara")]   ConsultaVeiculoApiClara = 0,
        [Description("Resumo Financeiro")]                  ResumoFinanceiro = 1,
        [Description("Reclamação")]                         ReclamacaoClara = 2,
        [Description("Detalhes Reclamação")]                DetalhesReclamacaoClara = 3,
        [Description("Transmissão de Arquivo")]             TransmissaoArquivo = 4,
        [Description("Exclusão de Arquivo")]                ExcluirArquivo = 5,
        [Description("Consulta de Arquivo")]                ObterArquivo = 6,
        [Description("Registro de Garantia")]               RegistroGarantia = 7,
        [Description("Erros operações Serviços de Garantia Clara")] Erro = 99
    }
}
