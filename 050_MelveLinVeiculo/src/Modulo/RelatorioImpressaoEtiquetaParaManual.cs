/*
 * Produces PDF owner labels for sold vehicles. GerarRelatorioEtiquetaManual fills the dataset
 * through PopulaDataSet, which calls ConsultaEtiquetasParaImpressaoComSelecao. That method calls
 * ConsultaEtiquetasParaImpressao, which builds the SQL from the optional filters plus
 * brand-specific columns and joins. The rows are then narrowed to the chosen chassis and repeated
 * once per requested copy. EscolhaImpressao 1, 2 or 3 selects both the dataset table and the
 * report layout, so the two switches must stay aligned; any other value throws a BeltaroException.
 */
namespace MelveLin.Veiculo.Modulo
{

    using MelveLin.DTO;
    using MelveLin.DTO.Models.Veiculo;
    using MelveLin.ExceptionManager;
    using MelveLin.Geral.Modulos;
    using MelveLin.Geral.Modulos.Cadastro.Usuarios;
    using MelveLin.Infra.Modulos;
    using MelveLin.Utils.CNPComponentes;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Text;

    public class RelatorioImpressaoEtiquetaParaManual : BaseModulo
    {
        /// <summary>
        /// Holds the label tables that PopulaDataSet fills and that GerarRelatorioEtiquetaManual
        /// hands to the renderer.
        /// </summary>
        private ImpressaoDeEtiquetaParaManualDS dataSet = new ImpressaoDeEtiquetaParaManualDS();
        public RelatorioImpressaoEtiquetaParaManual()
        {

        }

        public RelatorioImpressaoEtiquetaParaManual(Infra.Interfaces.IMelveLinDbContext dbContext)
            : base(dbContext)
        {
            // Registrando o provedor de codificação por páginas de código
            Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
        }

        public byte[] GerarRelatorioEtiquetaManual(ParametrosImpressaoManualProprietarioRelatorio parametros)
        {
            // PopulaDataSet runs the query and formatting first, and it throws the same exception
            // for an option outside 1–3. An invalid option is therefore only reported after the
            // database has been queried.
            this.PopulaDataSet(parametros);

            string nomeRelatorio = "";
            // Option 1 uses layout A4263, 2 uses 6185 and 3 uses 6183. Each layout reads the table
            // of the same name that PopulaDataSet filled.
            if (parametros.EscolhaImpressao == 1)
            {
                nomeRelatorio = "EtiquetaManualProprietarioPimacoA4263";

            }
            else if (parametros.EscolhaImpressao == 2)
            {
                nomeRelatorio = "EtiquetaManualProprietarioPimaco6185";

            }
            else if (parametros.EscolhaImpressao == 3)
            {

                nomeRelatorio = "EtiquetaManualProprietarioPimaco6183";
            }
            else
            {
                throw new BeltaroException(" Opção de impressão inválida!");
            }
            return RelatoriosModulo.GeraRelatorio(nomeRelatorio, this.dataSet, false, AspNetCore.Reporting.RenderType.Pdf);
        }

        /// <summary>
        /// Formats the document number of each label row and stores the rows in the table that
        /// matches EscolhaImpressao.
        /// </summary>
        private void PopulaDataSet(ParametrosImpressaoManualProprietarioRelatorio parametros)
        {
            var dataResultado = this.ConsultaEtiquetasParaImpressaoComSelecao(parametros);



            if (parametros.EscolhaImpressao == 1)
            {

                foreach (var item in dataResultado)
                {
                    // A null CnpjCpf becomes "0" so the formatter always gets a string.
                    if (item.CnpjCpf == null)
                    {
                        item.CnpjCpf = "0";
                    }
                    // FisJur "J" is formatted as a CNPJ. Any other value, including null, is
                    // formatted as a CPF.
                    if (item.FisJur == "J")
                    {
                        item.CnpjCpf = CNPUtils.FormataCNPJ(item.CnpjCpf);
                    }
                    else
                    {
                        item.CnpjCpf = CNPUtils.FormataCPF(item.CnpjCpf);
                    }
                }

                dataSet.DadosEtiquetaPimacoA4263.Insere(dataResultado.ToArray());

            }
            else if (parametros.EscolhaImpressao == 2)
            {

                foreach (var item in dataResultado)
                {
                    if (item.CnpjCpf == null)
                    {
                        item.CnpjCpf = "0";
                    }
                    if (item.FisJur == "J")
                    {
                        item.CnpjCpf = CNPUtils.FormataCNPJ(item.CnpjCpf);
                    }
                    else
                    {
                        item.CnpjCpf = CNPUtils.FormataCPF(item.CnpjCpf);
                    }
                }

                dataSet.DadosEtiquetaPimaco6185.Insere(dataResultado.ToArray());

            }
            else if (parametros.EscolhaImpressao == 3)
            {

                // The 6183 layout reads from two tables, so rows are split by position.
                var lista1 = new List<ResultadoQueryImpressaoManualProprietario>();
                var lista2 = new List<ResultadoQueryImpressaoManualProprietario>();

                // Even positions go to lista1 and odd positions to lista2. With rows 0–4, lista1
                // gets 0, 2 and 4, and lista2 gets 1 and 3. Because copies of one chassis sit next
                // to each other, the copies alternate between the two tables.
                for (int i = 0; i < dataResultado.Count; i++)
                {
                    if (i % 2 == 0)
                        lista1.Add(dataResultado[i]);
                    else
                        lista2.Add(dataResultado[i]);
                }

                // Both halves receive the same null and CNPJ/CPF formatting as options 1 and 2.
                foreach (var item in lista1)
                {
                    if (item.CnpjCpf == null)
                    {
                        item.CnpjCpf = "0";
                    }
                    if (item.FisJur == "J")
                    {
                        item.CnpjCpf = CNPUtils.FormataCNPJ(item.CnpjCpf);
                    }
                    else
                    {
                        item.CnpjCpf = CNPUtils.FormataCPF(item.CnpjCpf);
                    }

                   
                }
                foreach (var item in lista2)
                {
                    if (item.CnpjCpf == null)
                    {
                        item.CnpjCpf = "0";
                    }
                    if (item.FisJur == "J")
                    {
                        item.CnpjCpf = CNPUtils.FormataCNPJ(item.CnpjCpf);
                    }
                    else
                    {
                        item.CnpjCpf = CNPUtils.FormataCPF(item.CnpjCpf);
                    }


                }


                // lista1 fills the main table and lista2 fills the aux table, keeping their
                // relative order.
                dataSet.DadosEtiquetaPimaco6183.Insere(lista1.ToArray());
                dataSet.DadosEtiquetaPimaco6183aux.Insere(lista2.ToArray());

            }
            else
            {
                throw new BeltaroException(" Opção de impressão inválida!");
            }



        }


        /// <summary>
        /// Builds and runs the label query for one empresa and revenda. It throws when nothing is
        /// found, so a returned list is never empty.
        /// </summary>
        public List<ResultadoQueryImpressaoManualProprietario> ConsultaEtiquetasParaImpressao(ParametrosImpressaoManualProprietarioRelatorio parametros)
        {
            // Obtendo a marca da revenda
            string marca = GerMarcaModulo.ObterMarca(parametros.Empresa, parametros.Revenda);

            var isOracle = DbContext.IsOracle();
            // This flag tells the CNPUtils helpers which database syntax to emit for date literals
            // and string concatenation.
            var SGBD = isOracle ? "ORACLE" : "SQLSERVER";

            var sql = " ";
            // Every filter fragment starts with " and ", so it can be appended after the fixed
            // WHERE conditions.
            var filtro = " ";

            #region Filtros adicionais
            // Named placeholders such as :Cliente are bound from the properties of parametros at
            // the ObterLista call. A placeholder must therefore match a property name on that
            // object.
            if (parametros.Cliente.HasValue) //Filtro Cliente
            {
                filtro += @" and FCL.CLIENTE = :Cliente";
            }

            //Filtro Número Entrada/Saída
            if (parametros.NumInicial.HasValue)
            {
                // NumFinal is only considered when NumInicial is set. With NumInicial 100 and
                // NumFinal 150, notes 100 through 150 inclusive match. With only NumInicial 100,
                // note 100 matches exactly. The direct-sale note number takes precedence over the
                // output note number.
                if (parametros.NumFinal.HasValue)
                {
                    filtro += @" and COALESCE(VEI.NUMERO_NOTA_VENDA_DIRETA, VEI.NUMERO_NOTA_NFSAIDA) >= :NumInicial";
                    filtro += @" and COALESCE(VEI.NUMERO_NOTA_VENDA_DIRETA, VEI.NUMERO_NOTA_NFSAIDA) <= :NumFinal";
                }
                else
                {
                    filtro += @" and COALESCE(VEI.NUMERO_NOTA_VENDA_DIRETA, VEI.NUMERO_NOTA_NFSAIDA) = :NumInicial";
                }
            }
            //Filtro Data
            if (parametros.DataInicial.HasValue)
            {
                // Dates are rendered by DataHoraPSql into the SQL text rather than bound as
                // parameters. BETWEEN includes both ends.
                if (parametros.DataFinal.HasValue)
                {
                    filtro += $" and VEI.DTA_VENDA BETWEEN {CNPUtils.DataHoraPSql(parametros.DataInicial, SGBD)} and {CNPUtils.DataHoraPSql(parametros.DataFinal, SGBD)} ";
                }
                else
                {
                    filtro += " and VEI.DTA_VENDA = " + CNPUtils.DataHoraPSql(parametros.DataInicial, SGBD) + " ";
                }
            }
            //Filtro Série
            if (parametros.SerieNotaFiscal != null)
            {
                // Like the note number, the series compares the direct-sale value first and falls
                // back to the output-note series.
                filtro += @" and COALESCE(VEI.SERIE_NOTA_FISCAL_VENDA_DIRETA, VEI.SERIE_NOTA_FISCAL_NFSAIDA) = :SerieNotaFiscal";
            }
            #endregion


            if (string.IsNullOrEmpty(filtro))
            {

                throw new BeltaroException("Nenhuma opção do filtro foi preenchida. Utilize os campos da tela para filtrar os registros desejados.");
            }

            // Indice uses the same ordering as the final ORDER BY. When ENDERECO_MALA is 2, the
            // billing address fields are used; otherwise the delivery fields are used. CnpjCpf
            // adds the company CGC and the person CPF, each defaulting to 0. A client with only
            // CPF 12345678901 gets 12345678901, and a client with neither gets 0.
            sql += @" select ROW_NUMBER() OVER (ORDER BY PRO.EMPRESA, PRO.REVENDA, PRO.TIPO_VENDA,
                              VEI.NUMERO_NOTA_VENDA_DIRETA, VEI.NUMERO_NOTA_NFSAIDA) as Indice,
                        PRO.TIPO_VENDA as TipoVenda, 
                        FTV.NOME as NomeVendedor,
                        REV.CIDADE as Local,
                        CASE PRO.TIPO_VENDA 
                            WHEN 'D' THEN 'Direta' 
                            WHEN 'F' THEN 'Frotista' 
                            WHEN 'N' THEN 'Normal' 
                        END as DescricaoTipoVenda,
                        COALESCE(VEI.NUMERO_NOTA_VENDA_DIRETA, VEI.NUMERO_NOTA_NFSAIDA) as NumeroNotaFiscal,
                        COALESCE(VEI.SERIE_NOTA_FISCAL_VENDA_DIRETA, VEI.SERIE_NOTA_FISCAL_NFSAIDA) as SerieNotaFiscal,
                        VEI.DTA_VENDA as DataEntradaSaida,
                        FCL.CLIENTE as Cliente, 
                        FCL.FISJUR as FisJur, 
                        FCL.NOME as Nome,
                        case when FCL.ENDERECO_MALA = 2 then (select DES_TIPOVIA from GER_TIPOVIA where TIPOVIA = FCL.TIPOVIA_COBRANCA)
                        else (select DES_TIPOVIA from GER_TIPOVIA where TIPOVIA = FCL.TIPOVIA_ENTREGA)
                        end as Tipovia,
                        case when FCL.ENDERECO_MALA = 2 then FCL.LOGRADOURO_COBRANCA
                        else FCL.LOGRADOURO_ENTREGA
                        end as Endereco,
                        case when FCL.ENDERECO_MALA = 2 then FCL.BAIRRO_COBRANCA
                        else FCL.BAIRRO_ENTREGA
                        end as Bairro,
                        CASE
                        WHEN FCL.ENDERECO_MALA = 2 THEN CAST(FCL.CEP_COBRANCA AS VARCHAR(10))
                        ELSE CAST(FCL.CEP_ENTREGA AS VARCHAR(10))
                    END AS Cep,
                        case when FCL.ENDERECO_MALA = 2 then FCL.MUNICIPIO_COBRANCA
                        else FCL.MUNICIPIO_ENTREGA
                        end as Cidade,
                        case when FCL.ENDERECO_MALA = 2 then FCL.UF_COBRANCA
                        else FCL.UF_ENTREGA
                        end as UF,
                        case when FCL.ENDERECO_MALA = 2 then (select NOME from GER_ESTADO where UF = FCL.UF_COBRANCA)
                        else (select NOME from GER_ESTADO where UF = FCL.UF_ENTREGA)
                        end as Estado,
                        coalesce(cast(FPJ.CGC as numeric(14)), 0) +
                        coalesce(FPF.CPF, 0) as CnpjCpf,
                        VEI.VEICULO as Veiculo,
                        VEI.CHASSI as Chassi,
                        (select DES_MODELO from VEI_MODELO where EMPRESA = VEI.EMPRESA and   MODELO  = VEI.MODELO) as Modelo,
                        cast('N' as varchar(1)) as Imprimir,
                        OFS.PLACA as Placa,
                        OFS.MOTOR as Motor,
                        REV.RAZAO_SOCIAL as RazaoSocial,
                        FPF.DTA_NASCIMENTO as DtaNascimento,
                        FPF.IDENTIDADE as Identidade,
                        (select DES_COR from VEI_COR where EMPRESA = VEI.EMPRESA and   COR = VEI.COR) as Cor, ";

            // Telefone is DDD, a space and the number, joined with the database-specific
            // concatenation. It has no trailing comma, so the optional Honda column below brings
            // its own leading comma.
            sql += $" { CNPUtils.SQLConcatCampos(SGBD, new string[] { "FCL.DDD_TELEFONE", "' '", "FCL.TELEFONE" }) } AS Telefone ";

            // This column reads the HON alias, which exists only through the matching left join
            // added under the same brand check further down.
            if (CNPMarcas.VerificaMarca(marca, "HOND"))
            {
                sql += @" , HON.NUMERO_DN as CodigoConcessionaria ";
            }

            sql += @" from  VEI_PROPOSTA PRO
                          inner join VEI_VEICULO VEI on PRO.EMPRESA = VEI.EMPRESA 
                            and PRO.VEICULO = VEI.VEICULO 
                          inner join FAT_VENDEDOR FTV on PRO.EMPRESA = FTV.EMPRESA 
                            and PRO.REVENDA = FTV.REVENDA 
                            and PRO.VENDEDOR = FTV.VENDEDOR 
                          inner join OFI_FICHA_PROPRIETARIO OFP on VEI.CHASSI = OFP.CHASSI 
                            and OFP.PROPRIETARIO_ATUAL = 'S' 
                          inner join FAT_CLIENTE FCL on OFP.CLIENTE = FCL.CLIENTE 
                          left join OFI_FICHA_SEGUIMENTO OFS on VEI.CHASSI = OFS.CHASSI 
                          left join GER_REVENDA REV on REV.EMPRESA = PRO.EMPRESA 
                            and REV.REVENDA = PRO.REVENDA 
                          left join FAT_PESSOA_FISICA FPF on FPF.CLIENTE = FCL.CLIENTE
                          left join FAT_PESSOA_JURIDICA FPJ ON FCL.CLIENTE = FPJ.CLIENTE ";

            if (CNPMarcas.VerificaMarca(marca, "HOND"))
            {
                sql += @" left join HON_PARAMETRO HON on HON.EMPRESA = PRO.EMPRESA 
                                     and HON.REVENDA = PRO.REVENDA ";
            }

            // Only proposals with SITUACAO '7' or '9' are included. The optional filters are
            // inserted after the fixed Empresa and Revenda conditions.
            sql += @" where  PRO.EMPRESA = :Empresa
                           and  PRO.REVENDA = :Revenda
                           and  PRO.SITUACAO IN ('7', '9')
                           " + filtro + @"
                           order by PRO.EMPRESA, PRO.REVENDA, PRO.TIPO_VENDA,
                                    VEI.NUMERO_NOTA_VENDA_DIRETA, VEI.NUMERO_NOTA_NFSAIDA";


            
            // The whole parametros object is the parameter source, supplying :Empresa, :Revenda
            // and any filter placeholders used.
            var dadosVeiculosSelecionados = DbContext.ObterLista<ResultadoQueryImpressaoManualProprietario>(sql, parametros);

            // Both a null and an empty result become the same user-facing exception.
            if (dadosVeiculosSelecionados == null || dadosVeiculosSelecionados.Count == 0)
            {
                throw new BeltaroException("Nenhum registro foi encontrado para as opções informadas.");
            }

            return dadosVeiculosSelecionados;
        }



        /// <summary>
        /// Keeps only rows whose Chassi appears in ChassisParaImprimir, then adds NroImpressoes
        /// clones of each. With chassis A and B and NroImpressoes 3, the list is A, A, A, B, B, B.
        /// With NroImpressoes 0 or less, the list is empty.
        /// </summary>
        public List<ResultadoQueryImpressaoManualProprietario> ConsultaEtiquetasParaImpressaoComSelecao(ParametrosImpressaoManualProprietarioRelatorio parametros)
        {
            var dadosVeiculosSelecionados = this.ConsultaEtiquetasParaImpressao(parametros).
                                                 Where(item => parametros.ChassisParaImprimir.Contains(item.Chassi)).ToList();


            var lista = new List<ResultadoQueryImpressaoManualProprietario>();
            foreach (var item in dadosVeiculosSelecionados)
            {
                for (int i = 0; i < parametros.NroImpressoes; i++)
                {
                    lista.Add(item.Clone());
                }
            }


            return lista;

        }

    }
}
