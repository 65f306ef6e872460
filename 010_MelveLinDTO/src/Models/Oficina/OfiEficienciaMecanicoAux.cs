namespace MelveLin.DTO.Models.Oficina
{
    /// <summary>
    /// One row of a mechanic's efficiency table (OFI_EFICIENCIA_MECANICO) as listed by
    /// OfiEficienciaMecanicoModulo.GetDadosGerais, with the service type's name and the
    /// mechanic's name.
    /// </summary>
    public class OfiEficienciaMecanicoAux : OfiEficienciaMecanicoModel
    {
        public string NomeServico { get; set; }
        public string NomeMecanico { get; set; }
    }
}
