/*
 * Extends the reserva base row with send status, seller, customer, vehicle and integration-return
 * fields. Each field is bound to a column and capped by MaxLength, which fails a longer value and
 * accepts null.
 */
using Newtonsoft.Json;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Fabrica.Renault;

public class RenSalesFullReservaModel : RenSalesFullReservaBaseModel
{
    /// <summary>
    /// Required cannot fail on a char, so an unset StatusEnvio passes validation with the char
    /// default.
    /// </summary>
    [Required]
    [Column("STATUS_ENVIO")]
    public char StatusEnvio { get; set; }

    [MaxLength(100)]
    [Column("NOME_VENDEDOR")]
    public string? NomeVendedor { get; set; }

    [MaxLength(11)]
    [Column("CPF_VENDEDOR")]
    public string? CpfVendedor { get; set; }

    [MaxLength(100)]
    [Column("NOME_CLIENTE")]
    public string? NomeCliente { get; set; }

    [MaxLength(100)]
    [Column("SOBRENOME_CLIENTE")]
    public string? SobrenomeCliente { get; set; }

    [MaxLength(11)]
    [Column("TELEFONE_RESIDENCIAL")]
    public string? TelefoneResidencial { get; set; }

    [MaxLength(80)]
    [Column("EMAIL_CLIENTE")]
    public string? EmailCliente { get; set; }

    [MaxLength(11)]
    [Column("TELEFONE_CELULAR")]
    public string? TelefoneCelular { get; set; }

    /// <summary>
    /// Chassi is declared non-nullable but has no Required, and MaxLength accepts null, so a
    /// missing chassis passes validation; up to 17 characters are allowed.
    /// </summary>
    [MaxLength(17)]
    [Column("CHASSI")]
    public string Chassi { get; set; }

    [MaxLength(20)]
    [Column("STATUS_VEICULO")]
    public string? StatusVeiculo { get; set; }

    [MaxLength(11)]
    [Column("CPF_CLIENTE")]
    public string? CpfCliente { get; set; }

    [MaxLength(30)]
    [Column("STATUS_INTEGRACAO")]
    public string? StatusIntegracao { get; set; }

    [MaxLength(2)]
    [Column("COD_RETORNO")]
    public string? CodRetorno { get; set; }

    [MaxLength(250)]
    [Column("DES_RETORNO")]
    public string? DesRetorno { get; set; }
}
