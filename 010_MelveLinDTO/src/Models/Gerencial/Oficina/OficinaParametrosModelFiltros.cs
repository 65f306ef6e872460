/*
 * Filter for the Oficina parametros query holding one departamentos string, nested under
 * oficinaParametros in GravaFiltrosOficinaParametros. rota is a const, so it belongs to the type
 * and is not stored in each instance.
 */
namespace MelveLin.DTO.Models.Gerencial.Oficina
{
    public class FiltrosOficinaParametros
    {
        public const string rota = "ConsultaGerencial/Oficina/Parametros";
        public string departamentos { get; set; }

        public FiltrosOficinaParametros()
        {
            departamentos = "";
        }
    }
    public class GravaFiltrosOficinaParametros : GerencialFiltroPadraoModel
    {
        public FiltrosOficinaParametros oficinaParametros { get; set; }
    }
}
