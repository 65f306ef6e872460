/*
 * Holds value and description pairs, one class with an int value and one with a string value.
 */
namespace MelveLin.DTO.Models.Fabrica.PRIRALOR;

public class ReferenciaValorDescricaoModel
{
    public int ValorReferencia { get; set; }
    public string DescReferencia { get; set; }
}


public class ReferenciaValorDescricaoStringModel
{
    public string ValorReferencia { get; set; }
    public string DescReferencia { get; set; }
}
