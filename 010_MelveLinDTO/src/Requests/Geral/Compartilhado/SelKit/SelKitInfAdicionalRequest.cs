/*
 * Carries four plain ints and a nullable EmpresaKit, the only member that can be absent.
 */
namespace MelveLin.DTO.Requests.Geral.Compartilhado.SelKit
{
    public class SelKitInfAdicionalRequest
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int Usuario { get; set; }
        public int Kit { get; set; }
        public int? EmpresaKit { get; set; }
    }
}
