/*
 * Defines a document record with free-form text and two nullable char options, plus a class whose
 * members are two-dimensional string arrays. No validation attributes are used, so every value
 * passes as given.
 */
using System;

namespace MelveLin.DTO.Models.Geral.Cadastro
{
    public class manutencaoDocumentosModels
    {
        public Int32 empresa { get; set; }
        public Int32 documento { get; set; }
        public string descricao { get; set; }
        public string tipo { get; set; }
        public string arquivoEntrada { get; set; }
        public string diretorioSaida { get; set; }
        public string nomeArquivoSaida { get; set; }
        public Char? editarArquivoSaida { get; set; }
        public Char? usaMicrosoftWord { get; set; }
    }

    /// <summary>
    /// Each property is a rectangular string[,] that stays null until assigned; read rows and
    /// columns with GetLength(0) and GetLength(1), since Length counts every cell.
    /// </summary>
    public class mostrarVariaveisDocumentos
    {
        public string[,] malaDireta { get; set; }
        public string[,] contrato { get; set; }
        public string[,] propostaLocacao { get; set; }
        public string[,] contratoLocacao { get; set; }
        public string[,] propostaVeiculo { get; set; }
        public string[,] fichaCadastral { get; set; }
        public string[,] panfletoVeiculo { get; set; }
        public string[,] fichaAvaliacao { get; set; }
        public string[,] termoRespMultas { get; set; }
        public string[,] preOseOs { get; set; }
        public string[,] entregaVeiculo { get; set; }
    }
}
