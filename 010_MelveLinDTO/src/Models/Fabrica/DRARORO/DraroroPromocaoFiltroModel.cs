/*
 * Filter values for querying DRARORO promotions. Both date bounds are nullable, so either end of
 * the range may be left open. Empresa and TipoRegistro are value types and hold 0 and '\0' when
 * not set.
 */
using MelveLin.Utils;
using System;
using System.Collections.Generic;

namespace MelveLin.DTO.Models.Fabrica.DRARORO
{
    public class DraroroPromocaoFiltroModel
    {
        public int Empresa { get; set; }

        public string Marca { get; set; }

        public DateTime? DataInicial { get; set; }

        public DateTime? DataFinal { get; set; }

        public char TipoRegistro { get; set; }

        public string LocalDMS { get; set; }

        /// <summary>
        /// Not initialized here, so it stays null until a caller assigns a list.
        /// </summary>
        public List<string> Modelos { get; set; }

        public string Chassi { get; set; }

        public string ItemEstoquePub { get; set; }

        public string DescricaoItemEstoque { get; set; }
    }
}
