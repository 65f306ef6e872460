namespace MelveLin.DTO.Models.Contabilidade
{
    /// <summary>
    /// Accounting Categoria code paired with its Empresa.
    /// </summary>
    public class CtbCategoriaContabilModel
    {
        public int Categoria { get; set; }
        public int Empresa { get; set; }
    }
}
