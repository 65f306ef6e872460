/*
 * Holds a single optional politicaVendaPeca string, with no key and no validation.
 */
namespace MelveLin.DTO.Models.Geral.Cadastro.Usuarios
{
    public class politicaPrecos
    {
        public string? politicaVendaPeca { get; set; }
    }
}
