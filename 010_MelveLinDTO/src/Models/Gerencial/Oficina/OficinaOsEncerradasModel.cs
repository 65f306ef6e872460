/*
 * A row of an encerradas OS listing: the encerramento date, OS number, placa, nome, department
 * description, an integer contato and a situacao string. Each property is tied by a Column
 * attribute to a column name written in upper case.
 */
using System;
using MelveLin.Utils;

namespace MelveLin.DTO.Models.Gerencial.Oficina
{
    public class OficinaOsEncerradasModel
    {
        [Column("DTA_ENCERRAMENTO")]
        public DateTime dtaEncerramento { get; set; }

        [Column("NRO_OS")]
        public int nroOs { get; set; }

        [Column("PLACA")]
        public string placa { get; set; }

        [Column("NOME")]
        public string nome { get; set; }

        [Column("DES_DEPARTAMENTO")]
        public string desDepartamento { get; set; }

        [Column("CONTATO")]
        public int contato { get; set; }

        [Column("SITUACAO")]
        public string situacao { get; set; }
    }
}
