/*
 * Groups three PermissaoCamposCliente settings: one each for FatCliente, FatPessoaFisica and
 * FatPessoaJuridica.
 */
namespace MelveLin.DTO.Models.Geral.Compartilhado
{
    public class CamposObrigatoriosCliente
    {
        public PermissaoCamposCliente FatCliente { get; set; }
        public PermissaoCamposCliente FatPessoaFisica { get; set; }
        public PermissaoCamposCliente FatPessoaJuridica { get; set; }
    }
}
