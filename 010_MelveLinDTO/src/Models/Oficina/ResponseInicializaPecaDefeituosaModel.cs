/*
 * Three flags returned when the defective-part screen starts, telling which options are enabled or
 * checked.
 */
namespace MelveLin.DTO.Models.Oficina
{
    public class ResponseInicializaPecaDefeituosaModel
    {
        public bool HabilitaSelRegistroFabricante { get; set; }
        public bool HabilitaGrupoICMSDesonerado { get; set; }
        public bool CkbDescontarValorIcmsDesoneradoNotaChecked { get; set; }
    }
}
