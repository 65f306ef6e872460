/*
 * Carries Empresa, Revenda, a TipoRetorno string and a nullable FornecedorFI; no field is
 * validated.
 */
namespace MelveLin.DTO.Requests.Veiculo
{
    public class ListaAdiantamentoFIRequest
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public string TipoRetorno { get; set; }
        public int? FornecedorFI { get; set; }
    }
}
