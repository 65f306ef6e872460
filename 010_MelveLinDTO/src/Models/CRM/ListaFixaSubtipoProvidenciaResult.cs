namespace MelveLin.DTO.Models.CRM
{
    /// <summary>
    /// Lista de edicação fixa cadastrada no programa 'Configurações de Parâmetros do CRM'. Coluna SUB_TIPO_PROVIDENCIA
    /// <br>SGW UPCON</br>
    /// </summary>
    public class ListaFixaSubtipoProvidenciaResult
    {
        /// <summary>
        /// Identifier of a fixed-list entry for the sub-type column.
        /// </summary>
        public int IdSubtipoProvidencia { get; set; }
        public string DescricaoSubtipoProvidencia { get; set; }
    }
}
