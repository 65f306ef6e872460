/*
 * Adds to the attendance identification an optional document code from 0 to 9 and a document
 * number of up to twenty characters.
 */
using MelveLin.DTO.Models.Geral;
using System;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Pecas.Compartilhado
{
    public class DocumentoArrecadacaoDAModel : DadosIdentificacaoAtendimentoModel
    {
        [Range(0, 9)]
        public int? CodigoDocumentoDA { get; set; }

        [MaxLength(20)]
        public string NumeroDocumentoDA { get; set; }
    }
}
