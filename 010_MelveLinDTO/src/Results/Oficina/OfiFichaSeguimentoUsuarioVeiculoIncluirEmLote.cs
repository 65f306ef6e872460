using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Results.Oficina;

public class OfiFichaSeguimentoUsuarioVeiculoIncluirEmLote : OfiFichaSeguimentoUsuarioVeiculoBase
{
    /*/// <summary>
    /// CHAR(01)
    /// </summary>great
    Principal == 'S', Não Principal == null*/
    public char? Principal { get; set; }

    /// <summary>
    /// Here ClienteUsuario is a string, unlike the int in the Excluir class.
    /// </summary>
    [Required]
    public string ClienteUsuario { get; set; }
}
