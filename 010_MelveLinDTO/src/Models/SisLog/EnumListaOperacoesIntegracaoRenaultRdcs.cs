/*
 * Log categories for the RDCS file exchange, 0 to 10. Each caption says whether the file is
 * uploaded or downloaded and gives its file code, which the member name repeats with an underscore
 * in place of the dot.
 */
using System.ComponentModel;

namespace MelveLin.DTO.Models.SisLog
{
    public enum EnumListaOperacoesIntegracaoRenaultRdcs
    {
        /// <summary>
        /// Par_DMS is 0, so an unset field of this type reads as a parts order upload.
        /// </summary>
        [Description("Upload de arquivos referente a Pedidos de peças (PAR.DMS)")]               Par_DMS = 0,
        [Description("Download de arquivos referente a Notas dos veiculos faturados (BIR.CAR)")] Bir_Car = 1,
        [Description("Upload de arquivos referente a dados de cliente (DCL.CRM)")]               Dcl_Crm = 2,
        [Description("Upload de arquivos referente a garantias no balcão (WAR.DMG)")]            War_Dmg = 3,
        [Description("Upload de arquivos referente a garantias na oficina (WAR.DFN)")]           War_Dfn = 4,
        [Description("Download de arquivos referente a Notas (BIR.PAR)")]                        Bir_Par = 5,
        [Description("Download de arquivos referente a Tempos de mão de obra (BIR.TMO)")]        Bir_Tmo = 6,
        [Description("Download de arquivos referente a confirmação de Pedidos (PAR.SPR)")]       Par_Spr = 7,
        [Description("Download de arquivos referente a Lista de preço (PAR.TAR)")]               Par_Tar = 8,
        [Description("Download de arquivos referente a Pagamento Garantia (WAR.ART)")]           War_Art = 9,
        /// <summary>
        /// Vmf, 10, is a chassis lookup interface rather than a file transfer.
        /// </summary>
        [Description("Interface que retorna os dados completos sobre o veiculo, por meio do Chassi")] Vmf = 10
    }
}
