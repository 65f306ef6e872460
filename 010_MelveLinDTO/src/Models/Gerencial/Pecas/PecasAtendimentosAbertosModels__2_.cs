


/*
 * Holds the saved filter for the open-attendance parts query, wrapped on top of the shared filter
 * base. The constructor sets Departamentos to empty, so on a new instance it starts empty rather
 * than null.
 */
namespace MelveLin.DTO.Models.Gerencial.Pecas
{
    #region CONSULTA
    public class FiltrosPecasAtendimentosAbertos
    {
        public FiltrosPecasAtendimentosAbertos()
        {
            ConsiderarRevenda = 0;
            Departamentos = "";
        }
        public int ConsiderarRevenda { get; set; }
        public string Departamentos { get; set; }
    }

    public class GravaFiltrosPecasAtendimentosAbertos : GerencialFiltroPadraoModel
    {
        public FiltrosPecasAtendimentosAbertos pecasAtendimentoAberto { get; set; }
    }

    #endregion
}
