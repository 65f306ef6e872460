/*
 * Label printer contract: Etiquetas holds the labels, and GerarImpressao returns them rendered as
 * one string.
 */
using MelveLin.Utils;
using System.Collections.Generic;

namespace MelveLin.DTO.Models.Pecas;

public interface IImpressaoEtiquetaBase
{
    List<DadosConsolidadosEtiqueta> Etiquetas { get; set; }
    string GerarImpressao();
}
