/*
 * Envelope for saving a check-in: the user, agenda and consultant codes, the Modo flag and the
 * check-in data.
 */
using MelveLin.DTO.Models.Mobile;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.Oficina.CheckinOficina;

public class ManterCheckinRequestModel
{
    public int Empresa { get; set; }

    public int Revenda { get; set; }

    /// <summary>
    /// Required, digits only and at most 5 characters: "00123" passes, "123456" and "12a" fail.
    /// </summary>
    [Required]
    [MaxLength(5, ErrorMessage = "O código do usuário deve ter no máximo 5 dígitos.")]
    [RegularExpression("^[0-9]+$", ErrorMessage = "O código do usuário deve conter apenas números.")]
    public string CodigoUsuario { get; set; }


    [RegularExpression("^[0-9]+$", ErrorMessage = "O código da agenda deve conter apenas números.")]
    public string? CodigoAgenda { get; set; }

    [RegularExpression("^[0-9]+$", ErrorMessage = "O código do consultor deve conter apenas números.")]
    public string? CodigoConsultor { get; set; }

    /// <summary>
    /// Exactly one of I, A or N; the length cap and the full-match pattern both hold it to a single
    /// character.
    /// </summary>
    [MaxLength(1, ErrorMessage = "O modo deve conter apenas um caracter.")]
    [RegularExpression("[IAN]", ErrorMessage = "I -> Inserir  A -> Alterar  N -> Não Sincronizar dados")]
    public string Modo { get; set; }
    public ManterCheckinModel Checkin { get; set; }
}
