/*
 * Log categories for outgoing sends, 1 to 14, with 0 for an invalid transaction code. The names,
 * numbers and captions match the first fifteen members of
 * EnumListaGmTransmissaoArquivosApiOperacao, which adds manual receipts from 15 on, so the two
 * must be kept in step.
 */
using System.ComponentModel;

namespace MelveLin.DTO.Models.SisLog
{
    public enum EnumListaOperacoesGmEnvioParaDds
    {
        /// <summary>
        /// TxCodeInvalido is 0, the default value of any unset field of this type.
        /// </summary>
        [Description("TxConde Inválido")]                                       TxCodeInvalido = 0,
        [Description("Envio Aviso Vendas - AV")]                                EnvioAvisoVendas = 1,
        [Description("Envio Autogiro - Inf. Diaria Pecas - DMS")]               EnvioAutogiroInfDiariaPecas = 2,
        [Description("Envio Autogiro - Pedido Complementar - CO")]             EnvioAutogiroPedComplementarCO = 3,
        [Description("Envio Autogiro - Pedido Emergência - VO")]               EnvioAutogiroPedEmergenciaVO = 4,
        /// <summary>
        /// DDS 1.X sends are 5 to 8 and DDS 2.X sends are 9 to 13.
        /// </summary>
        [Description("Envio DDS 1.X - Repair Order")]                          EnvioDDS1XRepairOrder = 5,
        [Description("Envio DDS 1.X - Parts Invoice")]                         EnvioDDS1XPartsInvoice = 6,
        [Description("Envio DDS 1.X - Parts Inventory")]                       EnvioDDS1XPartsInventory = 7,
        [Description("Envio DDS 1.X - Vehicle Inventory")]                    EnvioDDS1XVehicleInventory = 8,
        [Description("Envio DDS 2.X - Parts Inventory")]                       EnvioDDS2XPartsInventory = 9,
        [Description("Envio DDS 2.X - Parts Counter Ticket")]                  EnvioDDS2XPartsCounterTicket = 10,
        [Description("Envio DDS 2.X - Service Repair Order")]                 EnvioDDS2XServiceRepairOrder = 11,
        [Description("Envio DDS 2.X - Vehicle Sales")]                        EnvioDDS2XVehicleSales = 12,
        [Description("Envio DDS 2.X - Vehicle Inventory")]                    EnvioDDS2XVehicleInventory = 13,
        /// <summary>
        /// This enum has no manual receipts; 14 is its highest value.
        /// </summary>
        [Description("Envio SAP - Pedido de Peças")]                          EnvioSAPPedidodePecas = 14
    }
}
