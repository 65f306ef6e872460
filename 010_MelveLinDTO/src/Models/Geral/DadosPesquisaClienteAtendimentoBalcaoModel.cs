/*
 * Customer search filters for counter service, all nullable so unused criteria stay null.
 * DataAnnotations limits apply only when a validator runs.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Geral;

public class DadosPesquisaClienteAtendimentoBalcaoModel : IdentificadorBaseAtendimentoModel
{
    [MaxLength(70)] public string? Nome { get; set; }

    [Range(0, 99999999)] public int? Cliente { get; set; }

    /// <summary>
    /// The 9_999_999_999 bound admits up to ten digits, which is why these fields use long rather
    /// than int.
    /// </summary>
    [Range(0, 9_999_999_999)] public long? Contato { get; set; }

    /// <summary>
    /// Range(0, 999) admits area codes of at most three digits.
    /// </summary>
    [Range(0, 999)] public int? QualquerDDD { get; set; }

    [Range(0, 9_999_999_999)] public long? QualquerTelefone { get; set; }

    [Range(0, 999)] public int? DDDTelefone { get; set; }

    [Range(0, 999)] public int? DDDCelular { get; set; }

    [Range(0, 9_999_999_999)] public long? Telefone { get; set; }

    [Range(0, 9_999_999_999)] public long? Celular { get; set; }

    public bool? PessoaFisica { get; set; }

    [MaxLength(14)] public string? CgcOuCpf { get; set; }

    [MaxLength(50)] public string? Email { get; set; }

    [MaxLength(7)] public string? Placa { get; set; }

    [MaxLength(17)] public string? Chassi { get; set; }

    [MaxLength(20)] public string? PedidoTransferencia { get; set; }
}
