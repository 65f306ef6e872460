/*
 * Plain data shapes for file imports, with no behavior. A layout holds its file type, process,
 * delimiter, record identifier, XML path, active flag and column list. Each column holds its
 * position, target property name, XML tag, optional size and scale. An import request carries the
 * raw file bytes, a layout number and an EmpresaRevenda text. The Layout number ties columns and
 * requests to their layout.
 */
using System.Collections.Generic;

namespace MelveLin.Utils.ImportacaoArquivos
{
    public class LayoutArquivo
    {
        public int Layout { get; set; }
        public TipoArquivo Tipo { get; set; }
        public ProcessoImportacao Processo { get; set; }
        public string Descricao { get; set; }
        public string Delimitador { get; set; }
        public List<ColunaArquivo> Colunas { get; set; }
        public string IdentificadorRegistro { get; set; }
        public string PathXML { get; set; }
        public char Ativo { get; set; }
    }

    public class ColunaArquivo
    {
        public int Layout { get; set; }
        public int Posicao { get; set; }
        public TipoArquivo Tipo { get; set; }
        public ProcessoImportacao Processo { get; set; }
        public string DesPropriedade { get; set; }
        public string TagXML { get; set; }
        public int? Tamanho { get; set; }
        public int Escala { get; set; }
    }

    public class ImportarArquivoRequest
    {
        public byte[] ConteudoArquivo { get; set; }
        public int Layout { get; set; }
        public string EmpresaRevenda { get; set; }
    }
}
