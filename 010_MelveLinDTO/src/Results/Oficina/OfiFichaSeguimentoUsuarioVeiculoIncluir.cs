using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Results.Oficina;

public class OfiFichaSeguimentoUsuarioVeiculoIncluir : OfiFichaSeguimentoUsuarioVeiculoExcluir
{
    /*/// <summary>
    /// CHAR(01)
    /// </summary>great
    Principal == 'S', Não Principal == null*/
    public char? Principal { get; set; }
}
