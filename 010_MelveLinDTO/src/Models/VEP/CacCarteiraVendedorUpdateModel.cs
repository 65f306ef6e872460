/*
 * Flattens an update request into one object: the new values come from a full model and the old
 * key from a base model, kept side by side so the key columns themselves can be changed.
 */
namespace MelveLin.DTO.Models.VEP
{
    public class CacCarteiraVendedorUpdateModel : CacCarteiraVendedorModel
    {
        /// <summary>
        /// Copies every key and data property from registroBase and only the four key fields from
        /// registroOriginal into the Original properties; a null argument throws
        /// NullReferenceException on its first access. A data column added to
        /// CacCarteiraVendedorModel must also be copied here, or it stays null.
        /// </summary>
        public CacCarteiraVendedorUpdateModel(CacCarteiraVendedorModel registroBase, CacCarteiraVendedorBaseModel registroOriginal)
        {
            OriginalEmpresa = registroOriginal.Empresa;
            Empresa = registroBase.Empresa;
            OriginalRevenda = registroOriginal.Revenda;
            Revenda = registroBase.Revenda;
            OriginalVendedor = registroOriginal.Vendedor;
            Vendedor = registroBase.Vendedor;
            OriginalCliente = registroOriginal.Cliente;
            Cliente = registroBase.Cliente;
            Mes1 = registroBase.Mes1;
            Mes2 = registroBase.Mes2;
            Mes3 = registroBase.Mes3;
            Mes4 = registroBase.Mes4;
            Media = registroBase.Media;
            Dias = registroBase.Dias;
            DtaUltimaNota = registroBase.DtaUltimaNota;
            Segmento = registroBase.Segmento;
            DtaAtualizacao = registroBase.DtaAtualizacao;
        }

        public int OriginalEmpresa { get; set; }
        public int OriginalRevenda { get; set; }
        public int OriginalVendedor { get; set; }
        public int OriginalCliente { get; set; }
    }
}
