/*
 * Gives each kind of e-commerce record a fixed integer, written out explicitly so stored or
 * transmitted numbers stay put if members move. The second block puts further names on existing
 * numbers instead of adding kinds, so two names can mean one value. The last block adds new kinds
 * from 22 upward.
 */
namespace MelveLin.DTO.Models.Fabrica.Drabetix
{
    public enum TipoRegistroECommerce
    {
        InfraBasico = 0,
        PropostaEnvio = 1,
        PropostaCancelamento = 2,
        FormacaoPrecoInclusao = 3,
        ManutencaoReservaInclusao = 4,
        ManutencaoReservaCancelamento = 5,
        AprovacaoGerencialAprovacao = 6,
        AprovacaoGerencialRejeicao = 7,
        NDIAT001 = 8,
        NDIAT002 = 9,
        NDIDM001 = 10,
        CargaNotaVeiculoImportacao = 11,
        ManutencaoVeiculoAlteracaoCampos = 12,
        ManutencaoVeiculoCancelamentoReserva = 13,
        FichaEvtanixAlteracaoCampos = 14,
        RecebimentoVeiculoRecebecimento = 15,
        ManutencaoPrecoAlteracaoCampos = 16,
        MotoNotaExclusao = 17,
        CancelamentoAutomaticoVeiculo = 18,
        ManutencaoParametros = 19,
        ReservaProposta = 20,
        PropostaTrocaVeiculo = 21,
        // The names VeiVeiculoModulo.InserirRegistroECommerce and its callers use, on the numbers above.
        ManutencaoPropostaRecepcaoVeiculo = PropostaEnvio,
        ManutencaoPropostaCancelamento = PropostaCancelamento,
        ManutencaoReservaVeiculosInclusao = ManutencaoReservaInclusao,
        ManutencaoReservaVeiculosCancelamento = ManutencaoReservaCancelamento,
        DrabetixDiAtacadoNfe = NDIAT001,
        DrabetixDiAtacadoCancNfe = NDIAT002,
        DrabetixDiFichaEvtanix = NDIDM001,
        CargaNotaVei = CargaNotaVeiculoImportacao,
        ManutencaoDeVeiculosAlterarCadastro = ManutencaoVeiculoAlteracaoCampos,
        ManutencaoDeVeiculosCancelarReserva = ManutencaoVeiculoCancelamentoReserva,
        FichaEvtanixAlterarCadastro = FichaEvtanixAlteracaoCampos,
        RecebimentoDeVeiculosImportar = RecebimentoVeiculoRecebecimento,
        ManutencaoDePrecoEcommerceAlterarCadastro = ManutencaoPrecoAlteracaoCampos,
        ManutencaoDeMovimentoNotaFiscalExcluir = MotoNotaExclusao,
        CancelamentoReservaAutomatic = CancelamentoAutomaticoVeiculo,
        ManutencaoParametroDrabetix = ManutencaoParametros,
        ManutencaoPropostaInclusaoReserva = ReservaProposta,
        ManutencaoPropostaTrocaVeiculo = PropostaTrocaVeiculo,
        // Record types the callers send that have no description of their own.
        Reserva = 22,
        VEND_GER = 23,
        RESERVA_ECOMMERCE = 24,
        Aprovacao = 25,
        AprovadoCredito = 26,
        CheckIn = 27
    }    
}
