/*
 * Builds on one base holding the selected values as text plus a company. Each subclass adds one
 * filter, and the third-party service type model also inherits the dealership field.
 */
namespace MelveLin.DTO.Models.Oficina
{
    public class SelRegistroEmpresaRequest
    {
        public string Selecionados { get; set; }
        public int Empresa { get; set; }
    }

    public class SelRegistroMaoDeObraRequest : SelRegistroEmpresaRequest
    {
        public string ModeloServico { get; set; }
    }

    public class SelRegistroRevendaRequest : SelRegistroEmpresaRequest
    {
        public int Revenda { get; set; }
    }

    public class SelRegistroTipoServicoTerceiro : SelRegistroRevendaRequest
    {
        public string TipoServicoOs { get; set; }
    }
}
