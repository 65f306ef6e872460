namespace MelveLin.DTO.Models.Pecas.Compartilhado
{
    /// <summary>
    /// One row of a parts packing list for printing. The comments give the column that each field
    /// maps to.
    /// </summary>
    public class RomaneioPecaApolloModel
    {
        public string Nome { get; set; }
        public int Cliente { get; set; }
        public string LogradouroEntrega { get; set; }
        public string ComplementoEntrega { get; set; }
        public string BairroEntrega { get; set; }
        public long Contato { get; set; }
        public string Requisitante { get; set; }
        public string ModeloVeiculo { get; set; }

        /// <summary>
        /// TMP_TITULO_DOC.TMP_TITULO_DOC_DOCUMENTO - Romaneio
        /// </summary>
        public long Romaneio { get; set; }


        public string Observacao { get; set; }


        public long NumeroNotaFiscalEntrada { get; set; }
        public int NumeroVolume { get; set; }
        public string EspecieVolume { get; set; }

        /// <summary>
        /// QtdeVolume
        /// </summary>
        public int? QuantidadeVolumes { get; set; }
        
        /// <summary>
        /// OrdemImpressao
        /// </summary>
        public int? OrdemImpressao { get; set; }

        /// <summary>
        /// Campo de linha 3 TMP_PESSOA.TMP_PESSOA_NOME_ABREVIADO
        /// </summary>
        public string NomeAbreviado { get; set; }

        /// <summary>
        /// carConst! SubStr( Descriptor: TMP_FUNCIONARIO.TMP_FUNCIONARIO_APELIDO {TMP_FUNCIONARIO.TMP_FUNCIONARIO_APELIDO}, 1, 20)
        /// </summary>
        public string NomeVendedor { get; set; }

        /// <summary>
        /// carConst! SubStr(oItemPedidoVenda Descriptor: TMP_VEICULO.TMP_VEICULO_PLACA_VEICULO {TMP_VEICULO.TMP_VEICULO_PLACA_VEICULO} Descriptor: TMP_VEICULO.TMP_VEICULO_PLACA_VEICULO {TMP_VEICULO.TMP_VEICULO_PLACA_VEICULO}, 1, 20)
        /// </summary>
        public string PlacaCliente { get; set; }

        /// <summary>
        /// carConst! SubStr(Descriptor: TMP_VEICULO_MODELO.TMP_VEICULO_MODELO_NOME {TMP_VEICULO_MODELO.TMP_VEICULO_MODELO_NOME} Descriptor: TMP_VEICULO_MODELO.TMP_VEICULO_MODELO_NOME {TMP_VEICULO_MODELO.TMP_VEICULO_MODELO_NOME}, 1, 20)
        /// </summary>
        public string DescricaoModeloVeiculo { get; set; }

        /// <summary>
        /// carConst! SubStr( Descriptor: TMP_PESSOA.TMP_PESSOA_NOME {TMP_PESSOA.TMP_PESSOA_NOME}, 1, 20)
        /// </summary>
        public string NomeTransportadora { get; set; }

        /// <summary>
        /// Optional order id, null when there is none.
        /// </summary>
        public long? OrderIdAutoBusca { get; set; }


        public int NumeroOS { get; set; }

        /// <summary>
        /// carConst! SubStr(oRegTecnico Prisma: .cod_cor_clr Descriptor: TMP_COR_VEICULO.TMP_COR_VEICULO_NOME, 1, 20)
        /// </summary>
        public string CorPrisma { get; set; }
        /// <summary>
        /// Nullable, unlike the other numeric fields of the row.
        /// </summary>
        public int? NumeroPrisma { get; set; }

        public int Mecanico { get; set; }


        public string DescricaoCategoria { get; set; }

        /// <summary>
        /// Service-type flags as single characters; null means the flag is absent.
        /// </summary>
        public char? ServicoInterno { get; set; }
        public char? ServicoExterno { get; set; }
        public char? ServicoRevisao { get; set; }
        public char? ServicoGarantia { get; set; }
        public string TipoAtendimentoOfi { get; set; }

    }
}
