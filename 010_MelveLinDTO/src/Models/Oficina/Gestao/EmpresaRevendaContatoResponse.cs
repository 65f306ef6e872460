namespace MelveLin.DTO.Models.Oficina.Gestao
{
    /// <summary>
    /// Carries only two int codes, EmpresaContato and RevendaContato, each 0 when unset.
    /// </summary>
    public class EmpresaRevendaContatoResponse
    {
        public int EmpresaContato { get; set; }

        public int RevendaContato { get; set; }
    }
}
