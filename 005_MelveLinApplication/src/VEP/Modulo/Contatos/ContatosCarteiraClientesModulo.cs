/*
 * Builds a sales rep's client portfolio ("carteira") and rebuilds its stored snapshot.
 * ObterListaCarteiraClientes reads CAC_CARTEIRA_VENDEDOR with the FROM/WHERE fragment from
 * ObterSqlCarteiraClientes. It then fills derived fields (average, classification, day status,
 * client status) through AtribuiCampos, splitting the rows across two threads. AtualizarCarteira
 * first computes fresh figures with DadosCarteiraAtualizados. Only then does it delete the
 * existing snapshot rows for the same scope and insert one row per computed client. The scope is a
 * single seller when the user's status is "U", or every seller otherwise.
 */
using MelveLin.Application.VEP.Modulo.Gestao;
using MelveLin.CacCarteiraVendedor.Modulos;
using MelveLin.DTO.Models.Fabrica.RENNOTIA;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Pecas;
using MelveLin.DTO.Models.VEP;
using MelveLin.DTO.Models.VEP.Contatos;
using MelveLin.Fabrica.RENNOTIA.Modulo;
using MelveLin.Geral.Compartilhado.Modulo;
using MelveLin.Infra.Modulos;
using MelveLin.Pecas.Modulos;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Veiculo.Modulo;
using System;
using System.Collections.Generic;
using System.Linq;

namespace MelveLin.Application.VEP.Modulo.Contatos
{
    public class ContatosCarteiraClientesModulo : BaseModulo
    {        
        /// <summary>
        /// Returns the portfolio rows with every derived field already set. The loaded list is
        /// processed in place: rows at even indices (0, 2, 4…) go to a worker thread, rows at odd
        /// indices are handled on the calling thread.
        /// </summary>
        public List<ContatosCarteiraClientesModel> ObterListaCarteiraClientes(int empresa, int revenda, int usuario)
        {
            // The first Dias subquery is the whole number of days between now and the client's
            // latest CAC_PROVIDENCIA date, written separately for Oracle and SQL Server.
            // DtaProxContato takes the latest DTA_NOVO_CONTATO and falls back to the latest
            // DTA_CONTATO only when no new-contact date exists. It counts only open ('F' excluded)
            // contacts of origin 'P' forwarded to this row's seller's user. Phones render as
            // "(DDD) number".
            var sql = $@"Select
						CCV.VENDEDOR Vendedor,
						FV.NOME NomeVendedor,
						CCV.CLIENTE Cliente,
						FC.NOME NomeCliente,
						FS.DES_SEGMENTO DesSegmento,
						CCV.MES_1 Mes1,
						CCV.MES_2 Mes2,
						CCV.MES_3 Mes3,
						CCV.MES_4 Mes4,
						CCV.MEDIA Media,
						CCV.DTA_ULTIMA_NOTA DataUltimaNota,
	                    ( 	SELECT {(DbContext.IsOracle() ? "TRUNC ( ABS ( SYSDATE - MAX ( CP.DTA_PROVIDENCIA ) ) )" : "CAST ( ABS ( DATEDIFF ( DAY, MAX ( CP.DTA_PROVIDENCIA ), GETDATE() ) ) AS INT )")} Dias
		                    FROM CAC_CONTATO CC
			                    INNER JOIN CAC_PROVIDENCIA CP ON CP.EMPRESA = CC.EMPRESA AND CP.REVENDA = CC.REVENDA AND CP.CONTATO = CC.CONTATO
		                    WHERE CC.EMPRESA = CCV.EMPRESA
			                    AND CC.REVENDA = CCV.REVENDA
			                    AND CC.CLIENTE = CCV.CLIENTE ) Dias,
						CCV.DIAS Dias,
						FC.LOGRADOURO_ENTREGA LogradouroEntrega,
						FC.BAIRRO_ENTREGA BairroEntrega,
						FC.MUNICIPIO_ENTREGA Cidade,
                        FC.E_MAIL_CASA EmailCasa,
                        FC.E_MAIL_TRABALHO EmailTrabalho,
                        (
		                        SELECT 
			                        COALESCE(MAX(CAC.DTA_NOVO_CONTATO), MAX(CAC.DTA_CONTATO))
		                        FROM 
			                        CAC_CONTATO CAC
		                        WHERE 
			                        CAC.CLIENTE = CCV.CLIENTE
			                        AND CAC.EMPRESA = CCV.EMPRESA
			                        AND CAC.REVENDA = CCV.REVENDA
			                        AND CAC.USUARIO_ENCAMINHADO = (SELECT FV.USUARIO
                                                                    FROM FAT_VENDEDOR FV
                                                                    WHERE FV.EMPRESA = CCV.EMPRESA
                                                                    AND FV.REVENDA = CCV.REVENDA
                                                                    AND FV.VENDEDOR = CCV.VENDEDOR)
			                        AND CAC.ORIGEM = 'P'
			                        AND CAC.SITUACAO <> 'F'
	                        ) DtaProxContato,
                        {(DbContext.IsSqlServer() ? "CONCAT('(', FC.DDD_TELEFONE, ') ', FC.TELEFONE)" : "'(' || FC.DDD_TELEFONE || ')' || ' ' || FC.TELEFONE")}  Telefone,
                        {(DbContext.IsSqlServer() ? "CONCAT('(', FC.DDD_CELULAR, ') ', FC.CELULAR)" : "'(' || FC.DDD_CELULAR || ')' || ' ' || FC.CELULAR")}  Celular,
						FC.CLASSE_PECAS_RENNOTIA ClassePecasRennotia
						{ObterSqlCarteiraClientes(empresa, revenda, usuario)}
						order by CCV.CLIENTE desc";

            // Only Empresa and Revenda are bound as parameters; the seller filter, when present,
            // is already written into the SQL text.
            var listaRetorno = DbContext.ObterLista<ContatosCarteiraClientesModel>(sql, new { Empresa = empresa, Revenda = revenda });
            // These are lazy queries over listaRetorno, so each thread enumerates the shared list
            // itself and writes to its own disjoint subset of row objects.
            var metadeDaListaImpar = listaRetorno.Select((x, i) => new { x, i }).Where(t => t.i % 2 == 0).Select(t => t.x);
            var metadeDaListaPar = listaRetorno.Select((x, i) => new { x, i }).Where(t => t.i % 2 != 0).Select(t => t.x);
            // Both lookups are made once here and shared by the two halves, rather than once per
            // row.
            var encerrarPropostaRennotia = new VeiParametroModulo().ObterParametro<string>(empresa, revenda, "ENCERRAR_PROPOSTA_RENNOTIA");
            var classificacaoCliente = new RENNOTIAParametroModulo(DbContext).ObterClassificacaoCliente(empresa, revenda, RennotiaParametroClassificacaoCliente.TipoClassificacaoCliente.VEP);
            var t1 = new System.Threading.Thread(() => { AtribuiCampos(classificacaoCliente, metadeDaListaImpar, empresa, revenda, null, encerrarPropostaRennotia, false); });
            t1.Start();
            // Passing false makes the classification ignore the ENCERRAR_PROPOSTA_RENNOTIA parameter
            // and always behave as if it were "S"; the parameter still drives the day status.
            AtribuiCampos(classificacaoCliente, metadeDaListaPar, empresa, revenda, null, encerrarPropostaRennotia, false);
            // Join must come before returning, otherwise the caller could receive even-index rows
            // whose derived fields are still unset.
            t1.Join();
            return listaRetorno;
        }

        /// <summary>
        /// The flag is true only when the parameter is exactly "S"; any other value, including
        /// null, hides the RENNOTIA top-client markers.
        /// </summary>
        public PreparaContatosCarteiraModel PreparaCarteiraClientes(int empresa, int revenda) => 
            new PreparaContatosCarteiraModel()
            {
                ExibeMarDesTopClienteRennotia = new VeiParametroModulo().ObterParametro<string>(empresa, revenda, "ENCERRAR_PROPOSTA_RENNOTIA") == "S"
            };
        /// <summary>
        /// Returns the FROM/WHERE tail that ObterListaCarteiraClientes appends after its column
        /// list, so the aliases CCV, FV, FC and FS must match that select. Users whose status is
        /// not "U" see every seller of the empresa/revenda.
        /// </summary>
        public string ObterSqlCarteiraClientes(int empresa, int revenda, int usuario)
        {
            var sqlWhere = $@" from CAC_CARTEIRA_VENDEDOR CCV
					inner join FAT_VENDEDOR FV on
						(FV.EMPRESA = CCV.EMPRESA
						and FV.REVENDA = CCV.REVENDA
						and FV.VENDEDOR = CCV.VENDEDOR)
					inner join FAT_CLIENTE FC on
						(FC.CLIENTE = CCV.CLIENTE)
					left join FAT_SEGMENTO FS on
						(FS.SEGMENTO = CCV.SEGMENTO)
					where CCV.EMPRESA = :empresa and CCV.REVENDA = :revenda ";
            var vendedor = 0;
            // For a "U" user the seller id is looked up from FAT_VENDEDOR by user and added as a
            // literal filter, limiting the rows to that seller's clients.
            if (GerUsuario.BuscaStatus(usuario) == "U")
            {
                vendedor = DbContext.ObterScalar<int>(@"select vendedor from fat_vendedor where empresa = :empresa and revenda = :revenda and usuario = :usuario", new { Empresa = empresa, Revenda = revenda, Usuario = usuario });
                sqlWhere += $" and CCV.VENDEDOR = {vendedor}";
            }
            return sqlWhere;
        }

        /// <summary>
        /// Mutates each item in place and returns the same sequence. Order matters: Media must be
        /// set before the classification that reads it, and StatusDias before its description.
        /// dataStatusCliente is the end date for client status; null means today. When
        /// utilizaEncerrarProposta is true, the classification receives the real parameter value.
        /// </summary>
        public IEnumerable<ContatosCarteiraClientesModel> AtribuiCampos(RennotiaParametroClassificacaoCliente classificacao, IEnumerable<ContatosCarteiraClientesModel> lista, int empresa, int revenda, DateTime? dataStatusCliente, string encerrarPropostaRennotia, bool utilizaEncerrarProposta = true)
        {
            // Read once per call, not once per item.
            var volumeCliente = PecParametroModulo.ObterVolumeClienteVEP(empresa, revenda);
            var modulo = new VendaExternaPecasModulo();

            foreach (var item in lista)
            {
                item.Media = ObterMedia(item);
                item.ClassificacaoCliente = modulo.ObterClassificacaoCliente(volumeCliente, item.Media, utilizaEncerrarProposta ? encerrarPropostaRennotia : "S", item.ClassePecasRennotia);
                item.StatusDias = ObterStatusDias(item, encerrarPropostaRennotia, classificacao);
                item.DesStatusDias = ObterDesStatusDias(item);
                item.StatusCliente = ObterStatusCliente(item.DataUltimaNota, dataStatusCliente);
            }
            return lista;
        }
        /// <summary>
        /// Averages only Mes1 to Mes3; Mes4 is ignored. Missing months count as 0 but still divide
        /// by 3. Example: 100, 200, null gives 300 / 3 = 100. 10, 10, 11 gives 31 / 3 = 10.333…,
        /// rounded to 2 places as 10.33. A total of zero or below returns 0.
        /// </summary>
        public decimal ObterMedia(ContatosCarteiraClientesModel item)
        {
            var total = (item.Mes1 ?? 0) + (item.Mes2 ?? 0) + (item.Mes3 ?? 0);
            if (total <= 0)
                return 0;

            return (total / 3).Arredonda(2);
        }
        private char ObterStatusDias(ContatosCarteiraClientesModel item, string encerrarPropostaRennotia, RennotiaParametroClassificacaoCliente classificacao)
        {
            // The per-class RENNOTIA limits apply only when the parameter is "S" and the client has an
            // RENNOTIA parts class; otherwise the fixed 14-day limit is used.
            if (encerrarPropostaRennotia == "S" && item.ClassePecasRennotia != null)
                return ObterStatusDiasRennotia(item, classificacao);
            else
            {
                // Strictly over the limit is late ('A'), exactly on it is last day ('U'), anything
                // below is on time ('E'). Example: Dias 15 gives 'A', 14 gives 'U', 3 gives 'E'.
                return item.Dias > 14 ? 'A' : (item.Dias == 14 ? 'U' : 'E');
            }
        }
        /// <summary>
        /// The parts class selects the limit: '0' uses ClienteTop, '1' uses ClienteAtivo, and any
        /// other character uses ClienteBaixaAtividade. The comparison is the same as the fixed
        /// rule. Example: class '1' with ClienteAtivo 30 and Dias 30 gives 'U'.
        /// </summary>
        private char ObterStatusDiasRennotia(ContatosCarteiraClientesModel item, RennotiaParametroClassificacaoCliente classificacao)
        {
            switch (item.ClassePecasRennotia)
            {
                case '0':
                    return item.Dias > classificacao.ClienteTop ? 'A' : (item.Dias == classificacao.ClienteTop ? 'U' : 'E');
                case '1':
                    return item.Dias > classificacao.ClienteAtivo ? 'A' : (item.Dias == classificacao.ClienteAtivo ? 'U' : 'E');
                default:
                    return item.Dias > classificacao.ClienteBaixaAtividade ? 'A' : (item.Dias == classificacao.ClienteBaixaAtividade ? 'U' : 'E');
            }
        }
        /// <summary>
        /// Any status other than 'A' or 'U' reads as "Em dia".
        /// </summary>
        private string ObterDesStatusDias(ContatosCarteiraClientesModel item)
        {
            if (item.StatusDias == 'A') return "Atrasado";
            else if (item.StatusDias == 'U') return "Último Dia";
            else return "Em dia";
        }
        /// <summary>
        /// Counts whole days from the last invoice to dataFimConsulta, or to today when none is
        /// given; the cast drops fractional days. The bands are: no invoice or a negative count
        /// gives Inativo, 0–30 Ativo, 31–60 Em Risco, 61–90 Inativando, and more than 90 Inativo.
        /// Example: an invoice 45 days ago gives "Em Risco".
        /// </summary>
        public string ObterStatusCliente(DateTime? dataUltimaNota, DateTime? dataFimConsulta = null)
        {
            if (dataUltimaNota == null)
                return "Inativo";

            int dias = dataFimConsulta.HasValue ? (int)dataFimConsulta.Value.Subtract(dataUltimaNota.Value).TotalDays : (int)DateTime.Today.Subtract(dataUltimaNota.Value).TotalDays;
            if (dias < 0)
                return "Inativo";
            else if (dias <= 30)
                return "Ativo";
            else if (dias <= 60)
                return "Em Risco";
            else if (dias <= 90)
                return "Inativando";
            else return "Inativo";
        }
        /// <summary>
        /// The new data is computed before the delete, so a failing query leaves the old snapshot
        /// in place. After the delete and before every insert completes, the table holds only part
        /// of the scope.
        /// </summary>
        public void AtualizarCarteira(IdentificadorBaseAtendimentoModel dadosBase)
        {
            var modulo = new CacCarteiraVendedorModulo();
            var vendedor = DbContext.ObterScalar<int>("select vendedor from fat_vendedor where empresa = :Empresa and revenda = :Revenda and usuario = :Usuario", dadosBase);
            // A "U" user refreshes only their own seller. Otherwise -1 is passed, which
            // DadosCarteiraAtualizados treats as no seller filter, and the delete receives the
            // same value so both cover the same scope.
            var buscaUsuarioSuperior = GerUsuario.BuscaStatus(dadosBase.Usuario) == "U";
            var lstConsultaAtualizado = DadosCarteiraAtualizados(dadosBase.Empresa, dadosBase.Revenda, buscaUsuarioSuperior ? vendedor : -1);
            modulo.ExcluiRegistroCacCarteiraVendedorPorVendedor(dadosBase.Empresa, dadosBase.Revenda, buscaUsuarioSuperior ? vendedor : -1);

            if (lstConsultaAtualizado.Count > 0)
                foreach (var item in lstConsultaAtualizado)
                {
                    // Null monthly totals and Dias are stored as 0. Each row gets its own
                    // DateTime.Now, so timestamps can differ slightly within one refresh.
                    var modeloCadastro = new CacCarteiraVendedorModel()
                    {
                        Empresa = dadosBase.Empresa,
                        Revenda = dadosBase.Revenda,
                        Vendedor = buscaUsuarioSuperior ? vendedor : item.Vendedor,
                        DtaAtualizacao = DateTime.Now,
                        Cliente = item.Cliente,
                        Mes1 = item.Mes1 ?? 0,
                        Mes2 = item.Mes2 ?? 0,
                        Mes3 = item.Mes3 ?? 0,
                        Mes4 = item.Mes4 ?? 0,
                        Segmento = item.Segmento,
                        DtaUltimaNota = item.DtaUltimaNota,
                        Dias = item.Dias ?? 0
                    };
                    modulo.CriaRegistroCacCarteiraVendedor(modeloCadastro);
                }
        }
        /// <summary>
        /// Produces one row per seller/client pair. The pairs come from sellers with FUNCAO 'V' in
        /// departments 'B' or 'T' and client links marked CARTEIRA_VEP 'S'. A vendedor of -1 means
        /// all sellers.
        /// </summary>
        private List<CacCarteiraVendedorModel> DadosCarteiraAtualizados(int empresa, int revenda, int vendedor)
        {
            // Reference date for the four monthly windows. Mes1 is offset 0 from it and Mes4 is
            // offset -3, so Mes1 is the most recent month.
            var dataFiltro = DateTimeExtensions.UltimoDia(DateTime.Now);
            var modulo = new DistribuiContatosModulo();
            // Each month column sums invoice totals minus discounts for that window. Dias comes
            // from the shared "days without contact" SQL, filtered to the same seller.
            var sql = $@"SELECT FV.NOME NomeVendedor, FV.VENDEDOR Vendedor, FC.CLIENTE Cliente, FC.NOME NomeCliente, 
            ({modulo.ObterSQLPerfilCliente(5, -1, " and FC1.CLIENTE = FC.CLIENTE ", " SUM(FMC.TOT_NOTA_FISCAL - COALESCE(VALDESCONTO,0)) ", true, modulo.ObterMesesRetroativos(0, dataFiltro))} ) Mes1, 
            ({modulo.ObterSQLPerfilCliente(5, -1, " and FC1.CLIENTE = FC.CLIENTE ", " SUM(FMC.TOT_NOTA_FISCAL - COALESCE(VALDESCONTO,0)) ", true, modulo.ObterMesesRetroativos(-1, dataFiltro))} ) Mes2,
            ({modulo.ObterSQLPerfilCliente(5, -1, " and FC1.CLIENTE = FC.CLIENTE ", " SUM(FMC.TOT_NOTA_FISCAL - COALESCE(VALDESCONTO,0)) ", true, modulo.ObterMesesRetroativos(-2, dataFiltro))} ) Mes3,
            ({modulo.ObterSQLPerfilCliente(5, -1, " and FC1.CLIENTE = FC.CLIENTE ", " SUM(FMC.TOT_NOTA_FISCAL - COALESCE(VALDESCONTO,0)) ", true, modulo.ObterMesesRetroativos(-3, dataFiltro))} ) Mes4,
            ({new VendaExternaPecasModulo().ObterSQLDiasSemContato(empresa, revenda, true, vendedor, "and FC.CLIENTE = CC.CLIENTE")} ) Dias,  ";
            // DtaUltimaNota is the latest entry/exit date among this client's invoices whose
            // FATOPERACAO equals the highest one among finalized ('F') sales of type 'S', subtype
            // 'N', in departments 'B' or 'T'.
            sql +=
            "(Select\n            MAX(FMC.DTA_ENTRADA_SAIDA)\n            from\n            FAT_MOVIMENTO_CAPA FMC\n            inner join FAT_MOVIMENTO_ITEM FMI on\n            (FMI.EMPRESA = FMC.EMPRESA\n            and FMI.REVENDA = FMC.REVENDA\n            and FMI.NUMERO_NOTA_FISCAL = FMC.NUMERO_NOTA_FISCAL\n            and FMI.TIPO_TRANSACAO = FMC.TIPO_TRANSACAO\n            and FMI.SERIE_NOTA_FISCAL = FMC.SERIE_NOTA_FISCAL\n            and FMI.CONTADOR = FMC.CONTADOR\n            and FMI.EMPRESA = :Empresa\n            and FMI.REVENDA = :Revenda)\n            inner join OFI_ATENDIMENTO OA on\n            (OA.EMPRESA = FMC.EMPRESA\n            and OA.REVENDA = FMC.REVENDA\n            and OA.CONTATO = FMC.CONTATO )\n            inner join FAT_VENDEDOR FV on\n            (FV.EMPRESA = OA.EMPRESA\n            and FV.REVENDA = OA.REVENDA\n            and FV.VENDEDOR = OA.VENDEDOR)\n            where\n            FMC.EMPRESA = :Empresa\n            and FMC.REVENDA = :Revenda\n            and FMC.CLIENTE = FC.CLIENTE\n            and FMC.FATOPERACAO = (\n            select\n            MAX(FATOPERACAO)\n            from\n            FAT_MOVIMENTO_CAPA FC1\n            inner join FAT_MOVIMENTO_ITEM FM1 on\n            (FC1.EMPRESA = FM1.EMPRESA\n            and FC1.REVENDA = FM1.REVENDA\n            and FC1.NUMERO_NOTA_FISCAL = FM1.NUMERO_NOTA_FISCAL\n            and FC1.TIPO_TRANSACAO = FM1.TIPO_TRANSACAO\n            and FC1.SERIE_NOTA_FISCAL = FM1.SERIE_NOTA_FISCAL\n            and FC1.CONTADOR = FM1.CONTADOR\n            and FC1.EMPRESA = :Empresa\n            and FC1.REVENDA = :Revenda\n            and FC1.STATUS = 'F')\n            inner join OFI_ATENDIMENTO OA1 on\n            (OA1.EMPRESA = FC1.EMPRESA\n            and OA1.REVENDA = FC1.REVENDA\n            and OA1.CONTATO = FC1.CONTATO )\n            inner join FAT_VENDEDOR FV1 on\n            (FV1.EMPRESA = OA1.EMPRESA\n            and FV1.REVENDA = OA1.REVENDA\n            and FV1.VENDEDOR = OA1.VENDEDOR)\n            inner join FAT_TIPO_TRANSACAO FT on\n            (FT.TIPO_TRANSACAO = FC1.TIPO_TRANSACAO)\n            inner join GER_DEPARTAMENTO GD on\n            (GD.EMPRESA = FC1.EMPRESA\n            and GD.REVENDA = FC1.REVENDA\n            and GD.DEPARTAMENTO = FC1.DEPARTAMENTO)\n            where\n            GD.IDENTIFICACAO IN ('B', 'T')\n            and FC1.EMPRESA = :Empresa\n            and FC1.REVENDA = :Revenda\n            and FC1.STATUS = 'F'\n            and FT.TIPO = 'S'\n            and FT.SUBTIPO_TRANSACAO = 'N'\n            and FC1.CLIENTE = FMC.CLIENTE )\n            group by\n            FMC.CLIENTE,\n            FMC.TOT_NOTA_FISCAL,\n            coalesce(FMC.VALDESCONTO,\n            0),\n            FV.NOME ) DtaUltimaNota ,\n\n            FS.DES_SEGMENTO DescricaoSegmento ,\n            FS.SEGMENTO Segmento,\n            FC.LOGRADOURO_ENTREGA Endereco ,\n            FC.BAIRRO_ENTREGA Bairro ,\n            FC.MUNICIPIO_ENTREGA Municipio\n            from\n            FAT_VENDEDOR FV\n            inner join GER_DEPARTAMENTO GD on\n            (GD.EMPRESA = FV.EMPRESA\n            and GD.REVENDA = FV.REVENDA\n            and GD.DEPARTAMENTO = FV.DEPARTAMENTO)\n            inner join FAT_CLIENTE_VENDEDOR FCV on\n            (FCV.EMPRESA = FV.EMPRESA\n            and FCV.REVENDA = FV.REVENDA\n            and FCV.VENDEDOR = FV.VENDEDOR)\n            inner join FAT_CLIENTE FC on\n            (FC.CLIENTE = FCV.CLIENTE)\n            inner join FAT_CATEGORIA_CLIENTE FCC on\n            (FCC.CATEGORIA = FC.CATEGORIA )\n            left join FAT_SEGMENTO FS on\n            (FS.SEGMENTO = FC.SEGMENTO_PADRAO)\n            where\n            FV.EMPRESA = :Empresa\n            and FV.REVENDA = :Revenda\n            and FV.FUNCAO = 'V'\n            and GD.IDENTIFICACAO in ('B', 'T')\n            and FCV.CARTEIRA_VEP = 'S'";
            // Any value of 0 or above is written into the SQL as a seller filter; -1 leaves the
            // filter out.
            if (vendedor > -1)
            {
                sql += $" and FV.VENDEDOR = {vendedor} ";
            }
            // Grouping repeats every non-aggregated column. The result is ordered by Mes1
            // ascending, then by client name.
            sql += @" group by
            FV.NOME ,
            FV.VENDEDOR ,
            FC.NOME ,
            FC.CLIENTE,
            FS.DES_SEGMENTO,
            FC.LOGRADOURO_ENTREGA,
            FC.BAIRRO_ENTREGA,
            FC.MUNICIPIO_ENTREGA,
            FS.SEGMENTO
            order by
            Mes1 ,
            FC.NOME";

            return DbContext.ObterLista<CacCarteiraVendedorModel>(sql, new { Empresa = empresa, Revenda = revenda });
        }
    }
}
