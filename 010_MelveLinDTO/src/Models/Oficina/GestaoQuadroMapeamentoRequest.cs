/*
 * Requests a management mapping board for one reference year and month, company and dealership.
 * TipoConsulta picks the column type, and each SelRegistro field carries a selection as one
 * string.
 */
namespace MelveLin.DTO.Models.Oficina
{
    public class GestaoQuadroMapeamentoRequest
    {
        public int AnoReferencia { get; set; }
        public EnumGestaoQuadroMapeamentoTipoColuna TipoConsulta { get; set; }
        public string SelRegistroCampanha { get; set; }
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public string SelRegistroTipoServicoFaturamento { get; set; }
        public string SelRegistroVendedores { get; set; }
        public string SelRegistroRevendas { get; set; }
        public int MesReferencia { get; set; }
    }
}
