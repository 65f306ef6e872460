/*
 * Returns a generated file as raw bytes, together with its name and a TipoArquivoEnum type tag.
 */
using MelveLin.Utils.Enums;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Fabrica.RENNOTIA;

public class GeraArqVendasMichelinResponseModel
{
    public byte[] Arquivo { get; set; }
    public string NomeArquivo { get; set; }
    public TipoArquivoEnum TipoArquivo { get; set; }
}
