/*
 * Holds the data printed on a vehicle registration report: vehicle, customer, delivery and dealer.
 * Every field is a string, including dates, signatures and the logo. Any formatting or encoding
 * therefore happens before this object is filled.
 */
namespace MelveLin.DTO.Results.Fabrica.DRARORO;

public class RelatorioRegistroIVVDadosModel
{
    public string Chassi { get; set; }
    public string NumeroMotor { get; set; }
    public string DescricaoModelo { get; set; }
    public string NomeCliente { get; set; }
    public string CpfCnpj { get; set; }
    public string DataNascimento { get; set; }
    public string Endereco { get; set; }
    public string CEP { get; set; }
    public string Cidade { get; set; }
    public string UF { get; set; }
    public string Telefone { get; set; }
    public string Celular { get; set; }
    public string Email { get; set; }
    public string DataEntrega { get; set; }
    public string NomeFantasia { get; set; }
    public string AssinaturaCliente { get; set; }
    public string AssinaturaRevenda { get; set; }
    public string Logotipo { get; set; }
    public string DN { get; set; }
}
