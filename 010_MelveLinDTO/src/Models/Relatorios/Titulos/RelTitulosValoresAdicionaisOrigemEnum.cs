/*
 * Source of the additional title amounts: values typed on the title are 0, and values from the
 * incoming invoice are 1.
 */
using System.ComponentModel;

namespace MelveLin.DTO.Models.Relatorios.Titulos;

public enum RelTitulosValoresAdicionaisOrigemEnum
{
    [Description("Valores Informados do Título")]   ValoresInformadosTitulo, 		//0
    [Description("Valores da Notas Fiscal Entrada")] ValoresNotaFiscalEntrada   	//1
}
