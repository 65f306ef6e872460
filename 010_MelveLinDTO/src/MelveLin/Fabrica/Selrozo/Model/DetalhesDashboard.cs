/*
 * Common columns of a dashboard detail row, inherited by the result types here that extend it;
 * DtaUltimoContato is nullable, so a row may lack a last contact date.
 */
using System;

namespace MelveLin.Fabrica.Selrozo.Model
{
    public class DetalhesDashboard
    {
        public long Ficha { get; set; }
        public string Nome { get; set; }
        public string Interesse { get; set; }
        public string DesModelo { get; set; }
        public DateTime? DtaUltimoContato { get; set; }
        public string SituacaoAtual { get; set; }
        public string PessoaNome { get; set; }
        public long Contato { get; set; }
        public long Cliente { get; set; }
    }
}
