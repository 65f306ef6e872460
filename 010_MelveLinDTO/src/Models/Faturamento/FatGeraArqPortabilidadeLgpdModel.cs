/*
 * Gathers one DadosCliente with lists of its DadosTitulos, DadosOS and DadosNotasFiscais into a
 * single object.
 */
using System.Collections.Generic;

namespace MelveLin.DTO.Models.Faturamento
{
    public class FatGeraArqPortabilidadeLgpdModel
    {
        /// <summary>
        /// Starts all three lists empty so callers can Add at once; Cliente has no initializer and
        /// stays null until set.
        /// </summary>
        public FatGeraArqPortabilidadeLgpdModel()
        {
            OrdemServico = new List<DadosOS>();
            NotasFiscais = new List<DadosNotasFiscais>();
            Titulos = new List<DadosTitulos>();
        }

        public DadosCliente Cliente { get; set; }
        public List<DadosTitulos> Titulos { get; set; }
        public List<DadosOS> OrdemServico { get; set; }
        public List<DadosNotasFiscais> NotasFiscais { get; set; }
    }
}
