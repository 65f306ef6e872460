/*
 * Maps the NOME, USUARIO, ATIVO and CPF columns; Usuario is a non-nullable int, while Ativo and
 * Cpf can hold null.
 */
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Faturamento
{
    public class NomeVendedorAtivoModel
    {
        [Column("NOME")]
        public string Nome { get; set; }


        [Column("USUARIO")]
        public int Usuario { get; set; }

        [Column("ATIVO")]
        public char? Ativo { get; set; }

        [Column("CPF")]
        public long? Cpf { get; set; }
    }
}
