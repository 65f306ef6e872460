using System.ComponentModel;

namespace MelveLin.Oficina.Modulo
{
    /// <summary>
    /// Permission function codes (GER_FUNCAO_USUARIO.FUNCAO) the workshop modules check through
    /// FuncoesGerais.PermissaoFuncao.
    /// </summary>
    public enum EFuncoes
    {
        // codes made out: no file shows them; set to the database's values
        BloquearLiberarPecaInterna = 901,
        BloquearLiberarPecaExterna = 902,
        BloquearLiberarPecaGarantia = 903,
        BloquearLiberarPecaRevisao = 904,
        BloquearDevPecaInterna = 905,
        BloquearDevPecaExterna = 906,
        BloquearDevPecaGarantia = 907,
        BloquearDevPecaRevisao = 908,
        LiberarFecharLancamentosOS = 909
    }

    /// <summary>
    /// The service type of a quote or order as stored in OFI_SOLICITACAO.TIPO_SERVICO_OS; each value
    /// is the char code of the letter, so (int)member compares with the column's char.
    /// </summary>
    public enum ETipoServicoOrcamento
    {
        [Description("E")]
        Externo = 'E',
        [Description("I")]
        Interno = 'I',
        [Description("G")]
        Garantia = 'G',
        [Description("R")]
        Revisao = 'R',
        [Description("C")]
        ContratoPMS = 'C'
    }

    /// <summary>
    /// PEC_PARAMETRO.CALCULO_RENTABILIDADE as a char code: 'F' (70) is the simplified calculation
    /// over the contribution margin (SelPecaPaiSelectionModulo.CalculaRentabilidades), as
    /// OrdemServicoModulo reads mode 70.
    /// </summary>
    public enum ETipoConsumoDemanda
    {
        [Description("F")]
        SomenteMargemContribuicao = 'F'
    }

    /// <summary>
    /// GerCalendario.VerificaDiaUtil's answer for a calendar date: 3 is a day marked 'N' (not a
    /// working day).
    /// </summary>
    public enum SimNao
    {
        Nao = 3
    }

    /// <summary>
    /// The maker (origin) code the colour grid of the requests is asked for.
    /// </summary>
    public enum Fabricas
    {
        // codes made out: no file shows them; set to the database's values
        VW = 1,
        GM = 2,
        Ralretor = 3,
        Chrysler = 4,
        Mercedes = 5,
        Renault = 6
    }

    /// <summary>
    /// OFI_SOLICITACAO.PSA_FF_TIPO (0 none, 1 ServiceBox PSA).
    /// </summary>
    public enum TipoPsaFf
    {
        // codes made out: no file shows them; set to the database's values
        FF = 2
    }

    /// <summary>
    /// Situation of a mechanic's last CDT of the day (0: none).
    /// </summary>
    public enum SituacaoCDT
    {
        // codes made out: no file shows them; set to the database's values
        Aberto = 1,
        Encerrado = 2,
        NaoAutorizado = 3
    }

    /// <summary>
    /// Permission function codes (GER_FUNCAO_USUARIO.FUNCAO) of the periodic-service screens; the
    /// number is the one the name carries.
    /// </summary>
    public static class BeltaroOficinaFuncoes
    {
        public const int Item757_Ciclo_de_Vida_Editar_Situação_da_Revisão = 757;
    }

    /// <summary>
    /// OFI_CICLO_TAB_PERIODICOS.REVISAO_RESETA_DATA: 'S' when a realized review restarts the count
    /// of the next dates (CalculaPeriodicoTransacionada writes the follow-up data on 'S').
    /// </summary>
    public enum TipoResetaData
    {
        DataFimRevisao = 'S'
    }

    /// <summary>
    /// Permission function codes the workshop modules check by name.
    /// </summary>
    public enum PermissaoUsuarioEnum
    {
        // codes made out: no file shows them; set to the database's values
        AlterarPercentualServicoPosVenda = 910
    }

    /// <summary>
    /// Where the time-slot agenda screen is opened from; the shop itself is origin 'O', as
    /// OFI_ATENDIMENTO.ORIGEM marks the shop's appointments.
    /// </summary>
    public enum OrigemChamada
    {
        // codes made out: no file shows them; set to the database's values
        Oficina = 'O'
    }

    /// <summary>
    /// OFI_SOLICITACAO.SITUACAO a step of the appointment flow sets; deleting an appointment
    /// cancels its requests (8, Cancelado).
    /// </summary>
    public enum FluxoSolicitacao
    {
        Excluir = 8
    }

    /// <summary>
    /// The form OfiAtendimentoModulo.CancelarAtendimento cancels an attendance in (its index):
    /// 1, the default, sets situation 8 and the appointment status 'E'.
    /// </summary>
    public enum TipoCancelamento
    {
        FluxoPadrao = 1
    }

    /// <summary>
    /// The texts MovimentaItemModulo.MovimentaItem takes as its column ("campo") and origin
    /// ("opcao") arguments.
    /// </summary>
    public static class MovimentaItemEnum
    {
        public static class Coluna
        {
            public const string ORCADA = "ORCADA";
        }

        public static class Origem
        {
            public const string OFICINA = "OFICINA";
        }
    }
}
