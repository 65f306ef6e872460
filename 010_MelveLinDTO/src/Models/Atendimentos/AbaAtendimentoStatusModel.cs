/*
 * Holds the state one service tab needs in a single object: the AbaAtendimentoModel record,
 * several StatusBotaoModel values for buttons and a menu, plain bool flags, and the user's
 * permissions as a list of RespostaFuncao. It has no logic, so whoever builds it sets every value.
 */
using MelveLin.DTO.Models.Geral.Cadastro.Usuarios;
using System.Collections.Generic;
using MelveLin.DTO.Models.Pecas;

namespace MelveLin.DTO.Models.Atendimentos
{
    public class AbaAtendimentoStatusModel
    {
        public AbaAtendimentoModel StatusAtendimento { get; set; }

        public StatusBotaoModel StatusBotaoCancelar { get; set; }

        public StatusBotaoModel StatusBotoesAtendimento { get; set; }

        public StatusBotaoModel StatusBotaOrcamento { get; set; }

        public StatusBotaoModel StatusBotaComprometer { get; set; }

        public bool AtendimentoFoiParaFrenteDeCaixa { get; set; }

        public bool AtendimentoFoiParaExpedicao { get; set; }

        public bool LayoutImportacaoSelrozo { get; set; }

        public bool UsaIntegracaoAutoBuscaFord { get; set; }

        public StatusBotaoModel StatusMenuPrioridadeItem { get; set; }

        /// <summary>
        /// No initializer is given, so this list is null until the caller assigns one.
        /// </summary>
        public List<RespostaFuncao> PermissoesUsuario { get; set; }

        public bool ExibeBotaoEtka { get; set; }

        public bool ExibeRentabilidade { get; set; }

        /// <summary>
        /// This member and the next two are plain bools, unlike the StatusBotaoModel members.
        /// </summary>
        public bool StatusBotaoAlterarIpi { get; set; }

        public bool StatusBotaoEnvioRetornoOrdem { get; set; }

        public bool StatusBotaoDemandaCriada { get; set; }

        public bool ExibirBotaoMesclarDAV { get; set; }

        public StatusBotaoModel StatusBotaoReimpressaoRomaneio { get; set; }
    }
}
