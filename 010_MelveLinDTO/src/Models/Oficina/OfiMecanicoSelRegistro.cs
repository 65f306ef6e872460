using MelveLin.Utils.CNPComponentes;

namespace MelveLin.DTO.Models.Oficina
{
    /// <summary>
    /// Mechanic selection filter for one company and dealer.
    /// </summary>
    public class OfiMecanicoSelRegistro : BuscaSelRegistro
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
    }

    /// <summary>
    /// Mechanic selection over several company/dealer pairs: EmpresaRevenda holds the selected
    /// pairs; when it is empty, Empresa and Revenda are used.
    /// </summary>
    public class OfiMecanicoMdoSelRegistro : OfiMecanicoSelRegistro
    {
        public string EmpresaRevenda { get; set; }
    }

    /// <summary>
    /// Same filter as OfiMecanicoMdoSelRegistro, for the name-only mechanic list.
    /// </summary>
    public class SelRegistroOfiMecanicoEmpRev : OfiMecanicoMdoSelRegistro
    {
    }

    /// <summary>
    /// Mechanic selection for one company and dealer; MultiplaEscolha lets several be chosen.
    /// </summary>
    public class SelRegistroOfiMecanico : OfiMecanicoSelRegistro
    {
        public bool MultiplaEscolha { get; set; }
    }
}
