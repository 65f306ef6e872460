/*
 * Model row scoped by company and dealership and tied to its brand through the 64-bit CodigoMarca,
 * the same key type GetMarcaToy uses, with a nullable one-character Ativo flag.
 */
using MelveLin.Utils.Model;
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Veiculo
{
    public class GetModeloToy
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public Int64 CodigoMarca { get; set; }
        public Int64 CodigoModelo { get; set; }
        [MaxLength(50)]
        public string NomeModelo { get; set; }
        public char? Ativo { get; set; }

    }
}
