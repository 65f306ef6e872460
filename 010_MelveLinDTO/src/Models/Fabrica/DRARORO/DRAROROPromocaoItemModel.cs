/*
 * Holds one item of a DRARORO promotion as plain settable properties. DraroroPromocaoModel
 * collects these items in its Itens list.
 */
using MelveLin.Utils;
using System;

namespace MelveLin.DTO.Models.Fabrica.DRARORO
{
    public class DRAROROPromocaoItemModel
    {
        public string Marca { get; set; }

        public string ModeloVeiculo { get; set; }

        public string ItemEstoque { get; set; }

        public DateTime DataRegistro { get; set; }

        public string DescricaoItem { get; set; }

        /// <summary>
        /// The list, dealership and public prices are kept as separate decimal values, so they
        /// avoid binary floating-point rounding.
        /// </summary>
        public decimal PrecoLista { get; set; }

        public decimal PrecoConcessionaria { get; set; }

        public decimal PrecoPublico { get; set; }

        public DateTime DataInicio { get; set; }

        public DateTime DataFim { get; set; }
    }
}
