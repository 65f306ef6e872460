/*
 * Carries one person's CPF, identity number with its issuing body, and a commercial DDD and phone,
 * each tied to a column name. The CPF must be 0 to 99999999999, the identity at most 15 characters
 * and the issuer at most 10.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Faturamento;
//Armazena informações de Documetos(CPF, CNPJ, Identidade, Etc) e Telefones(DDD E TELEFONE) 
public class DocumentoTelefoneModel
{
    [Required]
    [Range(0, 99999999999, ErrorMessage = "Campo pode ter no máximo de 11 digitos")]
    [Column("CPF")]
    public long Cpf { get; set; }

    [MaxLength(15)]
    [Column("IDENTIDADE")]
    public string? Identidade { get; set; }

    [MaxLength(10)]
    [Column("ORGAO_EXPEDIDOR_ID")]
    public string? OrgaoExpedidorId { get; set; }

    [Column("DDD_COMERCIAL")]
    public int? DddComercial { get; set; }

    [Column("TELEFONE_COMERCIAL")]
    public long? TelefoneComercial { get; set; }
}
