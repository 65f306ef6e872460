namespace MelveLin.Utils.CNPComponentes
{
    /// <summary>
    /// Menu (button) codes of the Beltaro Promo catalog export schedules, beside the customer
    /// (-15372) and miscellaneous (-15375) exports under menu 15371.
    /// </summary>
    public enum BotoesExportacaoCatalogoEnum
    {
        // codes made out: no file shows them; set to the database's values
        ExportacaoPecaCatalogo = -15373,
        ExportacaoServicoCatalogo = -15374
    }
}
