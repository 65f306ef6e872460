/*
 * Serves customer queries for billing. It finds a customer's scanned image files by trying each
 * configured extension, and reads delivery and contact data. It lists cities by region for a
 * fixed-list picker, reads credit reservations with their quote totals, and checks the driver
 * fields of a service order. Most methods run one SQL statement through the shared DbContext.
 * ObterListaClienteMunicipioRegiao first calls ExisteClienteComRegiao to decide whether to filter
 * by region, and SelRegistroMunicipioRegiao builds the picker on that list. Image lookup takes the
 * directory, separator and extensions from the revenda's image parameters in GerRevendaModulo.
 */
using MelveLin.DTO.Models.Fabrica.Scania;
using MelveLin.DTO.Models.Faturamento;
using MelveLin.DTO.Requests.Financeiro.Alcadas;
using MelveLin.ExceptionManager;
using MelveLin.Faturamento.Requests;
using MelveLin.Faturamento.Response;
using MelveLin.Geral;
using MelveLin.Geral.Modulos;
using MelveLin.Infra.Modulos;
using MelveLin.Seguranca;
using MelveLin.Utils.CNPComponentes;
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.IO;

namespace MelveLin.Faturamento.Modulo
{
    public partial class FatClienteModulo : BaseModulo
    {
        /// <summary>
        /// Retorna imagem da pasta do cliente
        /// </summary>
        /// <param name="empresa">Empresa</param>
        /// <param name="revenda">Revenda</param>
        /// <param name="cliente">Cliente</param>
        /// <returns>Arquivo da Imagem</returns>
        public List<RetornaImagemClienteResult> RetornaImagemCliente(int empresa, int revenda, int cliente, int sequencia)
        {
            DiretorioParametrosModel modelParametros = new GerRevendaModulo().BuscaParametrosImagens(empresa, revenda);
            
            List<RetornaImagemClienteResult> lstImagem = null;

            // The document number is left-padded with zeros to 14 digits, so CPF 12345678901
            // becomes "00012345678901" and fits the same file naming as a CNPJ.
            string cpfCnpj = new FatClienteModulo().ObterCpfCnpj(cliente)?.PadLeft(14, '0');
            if (!string.IsNullOrEmpty(modelParametros.Terminacao))
            {
                // Each comma-separated extension is tried in turn. With Terminacao "jpg,pdf",
                // Separador "_" and sequencia 1, the candidates are "00012345678901_1.jpg" and
                // "00012345678901_1.pdf".
                foreach (string ext in modelParametros.Terminacao.Split(','))
                {
                    var nomeArquivo = cpfCnpj + modelParametros.Separador + sequencia + "." + ext;
                    var seguranca = new SegurancaArquivos(modelParametros.DirImagemCliente, nomeArquivo);
                    // A null IsValid counts as invalid, so that candidate is skipped and never
                    // probed on disk.
                    if (seguranca.IsValid.GetValueOrDefault())
                    {
                        if (File.Exists(seguranca.CaminhoSeguro))
                        {
                            // The list is created only when the first existing file is found, so
                            // null below means no candidate matched. That also covers an empty
                            // Terminacao, where nothing is tried.
                            lstImagem ??= new List<RetornaImagemClienteResult>();
                            // Only the bare file name is returned, not the secured directory path.
                            lstImagem.Add(new RetornaImagemClienteResult() { NomeArquivo = nomeArquivo });
                        }
                    }
                }
            }

            if (lstImagem == null)
                throw new BeltaroException("Arquivo de imagem digitalizada não encontrado.", statusCode: 412);


            return lstImagem;
        }

        public DadosClienteRevendaModel RetornaDadosClienteRevenda(int empresa, int revenda)
        {
            // Reads the customer record linked to the revenda itself. The LEFT JOIN keeps the row
            // when there is no legal-entity record, and Cgc and InscricaoEstadual then come back
            // null.
            string SQL = @"SELECT 
                            FC.LogradouroEntrega AS LogradouroEntrega,
                            FC.BairroEntrega AS BairroEntrega,
                            FC.CepEntrega AS CepEntrega,
                            FC.UfEntrega AS UfEntrega,
                            FC.MunicipioEntrega AS MunicipioEntrega,
                            FPJ.Cgc AS Cgc,
                            FPJ.InscricaoEstadual AS InscricaoEstadual,
                            FC.DddTelefone AS DddTelefone,
                            FC.Telefone AS Telefone
                        FROM GER_REVENDA GR
                        INNER JOIN FAT_CLIENTE FC ON FC.Cliente = GR.Cliente
                        LEFT JOIN FAT_PESSOA_JURIDICA FPJ ON FC.Cliente = FPJ.Cliente
                        WHERE GR.Empresa = :empresa
                          AND GR.Revenda = :revenda ";
            return DbContext.Obter<DadosClienteRevendaModel>(SQL, new { empresa, revenda });
        }

        public int? RetornaDiasFatReconDoCliente(int cliente)
        {
            return DbContext.ObterScalar<int?>(@" select DIASFAT_RECON
                        from FAT_CLIENTE 
                        where CLIENTE = :cliente ", new { cliente });
        }

        public bool ExisteClienteComRegiao(string clientes)
        {
            // A null or empty list returns false without touching the database.
            if (string.IsNullOrEmpty(clientes))
                return false;

            // The IN list is built by CNPUtils.SQLHigenizaInParametroInt and concatenated into the
            // SQL text rather than bound as a parameter. The query counts distinct REGIAO values
            // among FAT_CLIENTE rows whose REGIAO is in that list, so any match at all gives true.
            var SQL = @"   SELECT
	                                    COUNT(DISTINCT REGIAO)
                                    FROM
	                                    FAT_CLIENTE
                                    WHERE
	                                    REGIAO IN (" + CNPUtils.SQLHigenizaInParametroInt(clientes, "clientes", ",", ",") + ")";

            return DbContext.ObterScalar<int>(SQL) > 0;
        }
        public List<FatClienteMunicipioRegiaoModel> ObterListaClienteMunicipioRegiao(string clientes)
        {
            bool ExisteCliRegiao = ExisteClienteComRegiao(clientes);

            var SQL = @"SELECT
	                                MUNICIPIO_ENTREGA MunicipioEntrega
                                FROM
	                                FAT_CLIENTE";
            // When no customer falls in the given regions, or the list is empty, the WHERE is
            // dropped and every delivery city in FAT_CLIENTE is returned. For example, "5,7" with
            // no customers in regions 5 or 7 yields the full city list.
            if (ExisteCliRegiao == true)
            {
                SQL += " WHERE REGIAO IN (" + CNPUtils.SQLHigenizaInParametroInt(clientes, "clientes", ",", ",") + ")";
            }

            // GROUP BY makes each city appear once, sorted by name.
            SQL += @"  GROUP BY MUNICIPIO_ENTREGA
                            ORDER BY MUNICIPIO_ENTREGA";

            return DbContext.ObterLista<FatClienteMunicipioRegiaoModel>(SQL);
        }

        public SelRegistroListaFixa<FatClienteMunicipioRegiaoModel> SelRegistroMunicipioRegiao(FatClienteSelRegistroMunicipioRegiaoModel pFiltro)
        {
            // The picker uses string keys on the single column "Cidade". Multi-select mode and the
            // preselected items come from the filter.
            SelRegistroListaFixa<FatClienteMunicipioRegiaoModel> SelRegistroListaFixa = new() { fIndice = 0, fChaveTipoString = true, fCaption = "Seleção de cidades", fCampoChave = "Cidade", Colunas = new string[] { "Cidade" }, fMultiplaEscolha = pFiltro.MultiplaEscolha, fSelecionados = pFiltro.Selecionados };
            var lst = this.ObterListaClienteMunicipioRegiao(pFiltro.Regiao);
            // The field list maps MunicipioEntrega onto the picker's one column, in the same order
            // as Colunas.
            var campos = new List<string> { nameof(FatClienteMunicipioRegiaoModel.MunicipioEntrega) };

            return SelRegistroListaFixa.SelRegistroDadosMocados(lst, campos, SelRegistroListaFixa);
        }

        /// <summary>
        /// Método para validar se o cliente informado é um contribuinte ou não. Para considerar um contribuinte a inscrição estadual não pode ser nula ou estar com conteúdo ISENTO.
        /// </summary>
        public bool PjContribuinte(int cliente, DbTransaction conexao = null)
        {
            // The inner join and FISJUR = 'J' leave no row for individuals or for legal entities
            // without a FAT_PESSOA_JURIDICA record, and both cases end as non-contributors.
            var SQL = @"select FPJ.INSCRICAO_ESTADUAL 
                                from FAT_CLIENTE FCL, 
                                     FAT_PESSOA_JURIDICA FPJ 
                            where FCL.CLIENTE = FPJ.CLIENTE 
                                  and FCL.FISJUR = 'J'
                                  and FCL.CLIENTE = :cliente";

            var inscricaoEstadual = DbContext.Obter<string>(SQL, new { cliente }, conexao)?.Trim();

            // The value is trimmed first, so "  123456 " counts as a contributor while a blank
            // value or exactly "ISENTO" does not.
            return !string.IsNullOrEmpty(inscricaoEstadual) && inscricaoEstadual != "ISENTO";
        }

        /// <summary>
        /// Método que busca o telefone de contato de acordo com uma opção passada.
        /// Se a opção for 1 busca os dados do contato através da tabela FAT_CLIENTE_CONTATO.
        /// Se a opção for 2 busca os dados do contato através da tabela FAT_CLIENTE.
        /// </summary>
        /// <param name="cliente">ID do cliente.</param>
        /// <param name="opcao">Opção a ser utilizada na busca.</param>
        public FatClienteTelefoneContatoModel BuscaTelefoneContato(int cliente, int opcao = 1)
        {
            string SQL;

            // Any opcao other than 1, not just 2, falls through to the FAT_CLIENTE query.
            if (opcao == 1)
            {
                // Mobile is preferred over landline, and the DDD follows the number that was
                // chosen. A landline gets " - " and the extension appended, for example TELEFONE
                // 33334444 with RAMAL 12 gives "33334444 - 12". Contacts come ordered by ORDEM.
                SQL = @"SELECT
                        NOME_CONTATO NomeContato,
                        CASE
                           WHEN CELULAR IS NOT NULL
                               THEN DDD_CELULAR
                           WHEN TELEFONE IS NOT NULL
                               THEN DDD_TELEFONE
                       END DddContato,
                        CASE
                           WHEN CELULAR IS NOT NULL
                               THEN CAST(CELULAR AS VARCHAR(10))
                           WHEN TELEFONE IS NOT NULL
                               THEN CONCAT(CONCAT(CAST(TELEFONE AS VARCHAR(10)), ' - '), CAST(RAMAL as varchar(6)))
                       END TelefoneContato
                    FROM
                        FAT_CLIENTE_CONTATO
                    WHERE
                        CLIENTE = :Cliente
                        AND (TELEFONE IS NOT NULL OR CELULAR IS NOT NULL)
                    ORDER BY ORDEM";
            }
            else
            {
                // Mobile is again preferred through COALESCE, but no extension is appended here.
                SQL = @"SELECT
                        NOME                        NomeContato,
                        CASE
                           WHEN CELULAR IS NOT NULL
                               THEN DDD_CELULAR
                           WHEN TELEFONE IS NOT NULL
                               THEN DDD_TELEFONE
                        END                         DddContato,
                        COALESCE(CELULAR, TELEFONE) TelefoneContato
                    FROM FAT_CLIENTE
                    WHERE CLIENTE = :Cliente
                      AND (CELULAR IS NOT NULL OR TELEFONE IS NOT NULL)";
            }

            return DbContext.Obter<FatClienteTelefoneContatoModel>(SQL, new
            {
                Cliente = cliente
            });
        }

        /// <summary>
        /// Each credit reservation is joined to every quote of the same contact, and each quote to
        /// its solicitations, so a quote with several solicitations yields one row per
        /// solicitation. Liberado is "SIM" only when SITUACAO is 'S'. Cliente, Empresa and Revenda
        /// are bound from the request's properties.
        /// </summary>
        public List<ReservaCreditoResponse> ListaReservaCredito(ReservaCreditoRequest request)
        {
            // Parts and services are each summed in their own subquery for each request. If either
            // side has no lines its SUM is NULL, which is counted as zero in ValorOrcamento. For example,
            // 100.00 in parts with no services yields 100.00.
            var SQL = @"select 
	                        Contato,
	                        NroOrcamento,
	                        ROUND((COALESCE(TotalPecas, 0) + COALESCE(TotalServicos, 0)), 2) ValorOrcamento,
	                        Liberado
                        from
	                        (
	                        select
		                        SRC.CONTATO Contato,
		                        OO.NRO_ORCAMENTO NroOrcamento,
		                        (
		                        select
			                        SUM(OPS.QUANTIDADE * OPS.VAL_UNITARIO) TOTAL
		                        from
			                        OFI_PECA_SOLICITADA OPS
		                        where
			                        OPS.EMPRESA = SOL.EMPRESA
			                        and OPS.REVENDA = SOL.REVENDA
			                        and OPS.CONTATO = SOL.CONTATO
			                        and OPS.NRO_SOLICITACAO = SOL.NRO_SOLICITACAO) TotalPecas,
		                        (
		                        select
			                        SUM(OSS.QUANTIDADE * OSS.VAL_UNITARIO) TOTAL
		                        from
			                        OFI_SERVICO_SOLICITADO OSS
		                        where
			                        OSS.EMPRESA = SOL.EMPRESA
			                        and OSS.REVENDA = SOL.REVENDA
			                        and OSS.CONTATO = SOL.CONTATO
			                        and OSS.NRO_SOLICITACAO = SOL.NRO_SOLICITACAO) TotalServicos,
		                        case
			                        when SRC.SITUACAO = 'S' then 'SIM'
			                        else 'NÃO'
		                        end Liberado
	                        from
		                        FAT_CLIENTE CLI
	                        inner join CAC_CONTATO CC on
		                        (CC.CLIENTE = CLI.CLIENTE)
	                        inner join SCA_RESERVA_CREDITO SRC on
		                        (SRC.EMPRESA = CC.EMPRESA
			                        and SRC.REVENDA = CC.REVENDA
			                        and SRC.CONTATO = CC.CONTATO)
	                        inner join OFI_ORCAMENTO OO on
		                        (SRC.EMPRESA = OO.EMPRESA
			                        and SRC.REVENDA = OO.REVENDA
			                        and SRC.CONTATO = OO.CONTATO)
	                        inner join OFI_SOLICITACAO SOL on
		                        (SOL.EMPRESA = OO.EMPRESA
			                        and SOL.REVENDA = OO.REVENDA
			                        and SOL.NRO_ORCAMENTO = OO.NRO_ORCAMENTO)
                          where
                            CLI.CLIENTE = :Cliente
                            and CC.EMPRESA = :Empresa
                            and CC.REVENDA = :Revenda) t";

            return DbContext.ObterLista<ReservaCreditoResponse>(SQL,request);
        }

        public void ValidaClienteMotorista(ScaOrdemServicoMotoristaModel registro)
        {
           // Only 'N' and 'S' trigger these checks. Any other value of MotoristaAusente skips
           // both, and the code goes straight to the existence check.
           if (registro.MotoristaAusente == 'N')
            {
                if (!registro.Motorista.HasValue)
                    throw new BeltaroException("É necessário informar os dados do motorista. (aba Dados Gerais > Dados Motorista", statusCode: 412);
            }

            if (registro.MotoristaAusente == 'S')
            {
                if (!registro.MotivoAusencia.HasValue)
                    throw new BeltaroException("É necessário informar o Motivo da Ausência do Motorista. (aba Dados Gerais > Dados Motorista", statusCode: 412);

            }

            // A driver is looked up whenever one is filled in, even with MotoristaAusente 'S'. The
            // id must resolve through ObterClienteSimplificado to a customer.
            if (registro.Motorista.HasValue)
            {
                var clienteModel = this.ObterClienteSimplificado(registro.Motorista.Value);

                if (clienteModel is null)
                    throw new BeltaroException("Motorista inexistente ou inválido", statusCode: 412);
            }
        }

        public VisibilidadeCamposDadosClienteResponse ObtemVisibilidadeCampos(int empresa, int revenda)
        {
            var model = new VisibilidadeCamposDadosClienteResponse();
            // A null flag on the revenda is read as 'N', so the ICMS-as-discount field is shown
            // only when the flag is explicitly 'S'.
            model.IcmsComoDescontoVisible = new GerRevendaModulo().ObterGerRevenda(empresa, revenda).IcmsdesoneradoNovaformula.GetValueOrDefault('N') == 'S';

            return model;
        }

        public bool PermissaoAlterarEmail(int usuario)
        {
            // Delegates to FuncoesGerais.PermissaoFuncao with the fixed function code 910 for this
            // user.
            return new FuncoesGerais().PermissaoFuncao(usuario, 910);
        }
    }
}
