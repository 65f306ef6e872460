/*
 * Describes a DRARORO promotion header for a company, brand, DMS location and vehicle model, with
 * a title, description, action type and validity dates. Its items are carried as
 * DRAROROPromocaoItemModel entries in Itens.
 */
using MelveLin.Utils;
using System;
using System.Collections.Generic;

namespace MelveLin.DTO.Models.Fabrica.DRARORO
{

    public class DraroroPromocaoModel
    {
        public int Empresa { get; set; }

        public string CodPromocao { get; set; }

        public int SequenciaDiv { get; set; }

        public string Marca { get; set; }

        public string LocalDMS { get; set; }

        public string ModeloVeiculo { get; set; }

        public string Titulo { get; set; }

        public DateTime DataRegistro { get; set; }

        public string DescricaoDRARORO { get; set; }

        public string TipoAcao { get; set; }

        public DateTime DataInicio { get; set; }

        public DateTime DataFim { get; set; }

        /// <summary>
        /// The class never creates this list, so Itens is null until a caller sets it and must be
        /// checked before iterating.
        /// </summary>
        public List<DRAROROPromocaoItemModel> Itens { get; set; }
    }
}
