/*
 * Parses an EAJ line into a 15-character segment text, an order number, a five-digit code and a
 * 16-digit value. The line needs at least 45 characters.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Fabrica.Scania.Cores;

public class ScaSegmentoEajModel
{
    public string Fixo { get; set; } = "EAJ";  
    [ MaxLength(15)]
    public string ScaDesSegmento { get; set; }  
    [ Range(0, 999999, ErrorMessage="Campo pode ter no máximo de 6 digitos")]
    public int ScaPedido { get; set; }  
    [ Range(0, 99999, ErrorMessage="Campo pode ter no máximo de 5 digitos")]
    public int? ScaConces { get; set; }  
    /// <summary>
    /// Nullable, but the constructor always assigns a parsed value. Sixteen digits fit in a long,
    /// whose maximum is about 9.2 × 10^18.
    /// </summary>
    [ Range(0, 9999999999999999, ErrorMessage="Campo pode ter no máximo de 16 digitos")]
    public long? ScaValorAtendimento { get; set; } 

    [NotMapped]
    public int Empresa { get; set; }
    [NotMapped]
    public int Revenda { get; set; }


    public ScaSegmentoEajModel(string linhaArq)
    {
        Fixo = linhaArq.Substring(00, 03);
        ScaDesSegmento = linhaArq.Substring(03, 15);
        ScaPedido = int.Parse(linhaArq.Substring(18, 6));
        ScaConces = int.Parse(linhaArq.Substring(24, 5));
        ScaValorAtendimento = long.Parse(linhaArq.Substring(29, 16));
    }
}
