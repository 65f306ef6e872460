/*
 * Empresa, Revenda and a Selecionados string, with an optional Departamento that is null when
 * absent.
 */
namespace MelveLin.DTO.Models.Faturamento
{
    public class SelRegistroVendedorDepartamentoRequest
    {
        public int Empresa { get; set; }

        public int Revenda { get; set; }

        public string Selecionados { get; set; }
        public int? Departamento { get; set; }
    }
}
