/*
 * Describes a delivery grid as rows of numbered columns holding text values, with one header row
 * kept apart from the body rows. ListaQuadroDeEntregaResult is a separate row that pairs a
 * delivery date with commitment text.
 */
using System;
using System.Collections.Generic;

namespace MelveLin.DTO.Results.Fabrica.Selrozo.Relatorios
{
    public class QuadroDeEntregaResult
    { 
        public QuadroDeEntregaLinhaModel Cabecalho { get; set; }
        public List<QuadroDeEntregaLinhaModel> Linhas { get; set; }
    }

    public class QuadroDeEntregaLinhaModel
    {
        public int Linha { get; set; }
        public List<QuadroDeEntregaColunaModel> Colunas { get; set; }
    }

    public class QuadroDeEntregaColunaModel
    {
        public int Coluna { get; set; }
        public string Valor { get; set; }
    }

    public class ListaQuadroDeEntregaResult
    {
        public DateTime DtaEntrega { get; set; }
        public string Compromisso { get; set; }
    }
}
