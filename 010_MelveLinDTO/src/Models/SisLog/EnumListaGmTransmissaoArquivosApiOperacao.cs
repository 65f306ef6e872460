/*
 * Log categories for file transmission operations: outgoing sends are 1 to 14, manual receipts 15
 * to 22, and 0 marks an invalid transaction code. Values 0 to 14 carry the same names, numbers and
 * captions as EnumListaOperacoesGmEnvioParaDds, so a value converts between the two by number, and
 * a change to one needs the same change in the other.
 */
using System.ComponentModel;

namespace MelveLin.DTO.Models.SisLog
{
    public enum EnumListaGmTransmissaoArquivosApiOperacao
    {
        /// <summary>
        /// Because it is 0, TxCodeInvalido is also what an unset field or
        /// default(EnumListaGmTransmissaoArquivosApiOperacao) holds, so an unassigned operation
        /// logs as invalid.
        /// </summary>
        [Description("TxConde Inválido")]                                               TxCodeInvalido = 0,
        [Description("Envio Aviso Vendas - AV")]                                        EnvioAvisoVendas = 1,
        [Description("Envio Autogiro - Inf. Diaria Pecas - DMS")]                       EnvioAutogiroInfDiariaPecas = 2,
        [Description("Envio Autogiro - Pedido Complementar - CO")]                     EnvioAutogiroPedComplementarCO = 3,
        [Description("Envio Autogiro - Pedido Emergência - VO")]                       EnvioAutogiroPedEmergenciaVO = 4,
        /// <summary>
        /// Values 5 to 8 are DDS 1.X messages and 9 to 13 are DDS 2.X; the version appears only in
        /// the name and the caption.
        /// </summary>
        [Description("Envio DDS 1.X - Repair Order")]                                   EnvioDDS1XRepairOrder = 5,
        [Description("Envio DDS 1.X - Parts Invoice")]                                  EnvioDDS1XPartsInvoice = 6,
        [Description("Envio DDS 1.X - Parts Inventory")]                                EnvioDDS1XPartsInventory = 7,
        [Description("Envio DDS 1.X - Vehicle Inventory")]                              EnvioDDS1XVehicleInventory = 8,
        [Description("Envio DDS 2.X - Parts Inventory")]                                EnvioDDS2XPartsInventory = 9,
        [Description("Envio DDS 2.X - Parts Counter Ticket")]                           EnvioDDS2XPartsCounterTicket = 10,
        [Description("Envio DDS 2.X - Service Repair Order")]                           EnvioDDS2XServiceRepairOrder = 11,
        [Description("Envio DDS 2.X - Vehicle Sales")]                                  EnvioDDS2XVehicleSales = 12,
        [Description("Envio DDS 2.X - Vehicle Inventory")]                              EnvioDDS2XVehicleInventory = 13,
        /// <summary>
        /// Value 14, the last send, is also the last value shared with
        /// EnumListaOperacoesGmEnvioParaDds.
        /// </summary>
        [Description("Envio SAP - Pedido de Peças")]                                    EnvioSAPPedidodePecas = 14,
        /// <summary>
        /// Values 15 to 22 exist only in this enum; each caption ends with a two-character file
        /// code in brackets.
        /// </summary>
        [Description("Recebimento Manual - Retorno do aviso de vendas (AR)")]           RecebimentoManualRetornoAvisoVendasAR = 15,
        [Description("Recebimento Manual - Pedido de peças para reposição automática (R1)")] RecebimentoManualPedidoPecasReposicaoAutomaticaR1 = 16,
        [Description("Recebimento Manual - Pedido de peças para reposição automática (R2)")] RecebimentoManualPedidoPecasReposicaoAutomaticaR2 = 17,
        [Description("Recebimento Manual - Cadastro de peças (CP)")]                    RecebimentoManualCadastroDePecasCP = 18,
        [Description("Recebimento Manual - Substituição de peças (SU)")]                RecebimentoManualSubstituicaoDePecasSU = 19,
        [Description("Recebimento Manual - Nota fiscal de peças (NP)")]                 RecebimentoManualNotaFiscalPecasNP = 20,
        [Description("Recebimento Manual - Progresso de veículos (PV)")]                RecebimentoManualProgressoDeVeiculosPV = 21,
        [Description("Recebimento Manual - Nota fiscal de veículos (NV)")]              RecebimentoManualNotaFiscalDeVeiculosNV = 22
    }
}
