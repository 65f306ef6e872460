namespace MelveLin.DTO.Models.Pecas
{
    /// <summary>
    /// Filter to read the delivery and reserve times of a stock item from its ABC/XYZ class.
    /// With ReposicaoMarcaGrupo the brand/group table is read, which also needs Marca and Grupo.
    /// The property names are the SQL parameter names (:Empresa, :Revenda, :ItemEstoque, :Marca,
    /// :Grupo).
    /// </summary>
    public class FiltroModeloReposicao
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int ItemEstoque { get; set; }
        public bool ReposicaoMarcaGrupo { get; set; }
        public string Marca { get; set; }
        public string Grupo { get; set; }
    }
}
