/*
 * Carries Empresa, Revenda, TipoTransacao and CkbAcertaEstoqueMesAtual with the same types as in
 * ExecutarApuraQtdESaldosEstoqueRequest, without validation attributes.
 */
using System;

namespace MelveLin.DTO.Models.Pecas
{
    public class ObterApuraQtdESaldosEstoqueModel
    {

        public Int32 Empresa { get; set; }

        public Int32 Revenda { get; set; }

        public string TipoTransacao { get; set; }

        public Char? CkbAcertaEstoqueMesAtual { get; set; }

    }
}
