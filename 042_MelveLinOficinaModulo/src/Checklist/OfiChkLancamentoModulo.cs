/*
 * Reads and writes checklist entries in OFI_CHK_LANCAMENTO together with their items, header
 * photos and per-item photos, and also serves status listings, a mileage lookup and report data.
 * CarregaChecklistLancamento builds an unsaved entry from a checklist definition.
 * CriaRegistroOfiChkLancamento writes the header, then the header photos, then the items with
 * their photos. ExcluiRegistroOfiChkLancamento deletes in the reverse order. Most write methods
 * take an optional transaction; when none is given they open one on DbContext and only then commit
 * or roll it back, so a call that passes its transaction on leaves that decision to the outer
 * caller. Read methods fill Fotos and Itens with further queries per entry and per item.
 */
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Oficina;
using MelveLin.DTO.Models.Oficina.Checklist;
using MelveLin.DTO.Models.Oficina.OrdemServico;
using MelveLin.ExceptionManager;
using MelveLin.Geral;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.Oficina.Modulo;
using MelveLin.Oficina.Modulo.Checklist;
using MelveLin.Oficina.Relatorios;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Utils.Model;
using System;
using System.Collections.Generic;
using System.Data;

namespace MelveLin.Oficina.Modulo.Checklist
{
    /// <summary>
    /// Queries bind :Name placeholders from the same-named properties of the model or anonymous
    /// object passed to DbContext, so renaming a model property or a placeholder on one side alone
    /// breaks the binding.
    /// </summary>
    public class OfiChkLancamentoModulo : BaseModulo
    {
        /// <summary>
        /// Supplies the CHK_FOTO and CHK_FOTO_ITEM values that are written onto each photo model
        /// just before its INSERT.
        /// </summary>
        private readonly FuncoesGerais funcoesGerais = new FuncoesGerais();
        /// <summary>
        /// Created with no arguments for each instance rather than from this module's context.
        /// CarregaChecklistLancamento uses it, and so does CriaRegistroOfiChkLancamento when the
        /// entry arrives with no items.
        /// </summary>
        private readonly OfiChkChecklistModulo moduloChecklist = new OfiChkChecklistModulo();

        /// <summary>
        /// Read only by ValidaKmInformadoChk. Only the two-argument constructor assigns it, so any
        /// path that creates an entry needs an instance built that way.
        /// </summary>
        private readonly IAberturaOSModulo aberturaOS;
        /// <summary>
        /// Chains to the single-argument constructor with a null context and leaves the handling of
        /// that to BaseModulo.
        /// </summary>
        public OfiChkLancamentoModulo() : this(null) { }
        /// <summary>
        /// The context constructor runs first through the chained call; this body then stores the
        /// work-order module needed for mileage validation.
        /// </summary>
        public OfiChkLancamentoModulo(IAberturaOSModulo aberturaOSModulo, IMelveLinDbContext dbContext) : this(dbContext)
        {
            aberturaOS = aberturaOSModulo;
        }
        public OfiChkLancamentoModulo(IMelveLinDbContext dbContext) : base(dbContext) { }

        /// <summary>
        /// Builds an unsaved entry from a checklist definition and writes nothing to the database.
        /// It copies the checklist's keys onto the header, each item and each placeholder photo, so
        /// the result can go straight to CriaRegistroOfiChkLancamento once Contato, Usuario and the
        /// answers are filled in.
        /// </summary>
        public OfiChkLancamentoModel CarregaChecklistLancamento(int checklist, IDbTransaction transaction = null)
        {
            // Expects a record with a non-null ListaItem, since both the record and its list are
            // used without a check. The transaction is passed only to this read.
            OfiChkChecklistResultModel registroChecklist = moduloChecklist.ObterRegistroChecklist(new OfiChkChecklistBaseModel() { Checklist = checklist }, transaction);
            // Status starts as 'A'. The timestamp set here is for display only, because
            // CriaRegistroOfiChkLancamento replaces DtaLancamento with its own DateTime.Now when
            // saving.
            OfiChkLancamentoModel lancamento = new OfiChkLancamentoModel
            {
                Checklist = registroChecklist.Checklist,
                Empresa = registroChecklist.Empresa,
                Revenda = registroChecklist.Revenda,
                DtaLancamento = DateTime.Now,
                Status = 'A',
                Itens = new List<OfiChkLancamentoItemModel> { },
                Fotos = new List<OfiChkLancamentoFotoModel> {
                            new OfiChkLancamentoFotoModel()
                        {
                            // This header photo carries only the keys, with ChkFoto and Foto
                            // unset. It is a slot the caller fills, and it counts toward the Fotos
                            // list that CriaRegistroOfiChkLancamento inserts.
                            Checklist = registroChecklist.Checklist,
                            Empresa = registroChecklist.Empresa,
                            Revenda = registroChecklist.Revenda
                        }
                    }
            };

            // Adds one item per definition item, in the definition's order. For a definition with
            // 3 items the result has 3 Itens, each holding one placeholder photo, plus the single
            // header photo: 4 photo slots in all.
            registroChecklist.ListaItem.ForEach(item =>
            {
                lancamento.Itens.Add(new OfiChkLancamentoItemModel()
                {
                    ItemChecklist = item.ItemChecklist,
                    DesItemChecklist = item.DesItemChecklist,
                    Checklist = registroChecklist.Checklist,
                    Empresa = registroChecklist.Empresa,
                    Revenda = registroChecklist.Revenda,
                    Fotos = new List<OfiChkLancamentoItemFotoModel>
                     {
                        new OfiChkLancamentoItemFotoModel()
                        {
                            // ItemChecklist is set on the photo as well as on the item because
                            // OFI_CHK_LANCAMENTO_ITEM_FOTO rows are keyed by it on insert and on
                            // lookup.
                            Checklist = registroChecklist.Checklist,
                            Empresa = registroChecklist.Empresa,
                            Revenda = registroChecklist.Revenda,
                            ItemChecklist = item.ItemChecklist
                        }
                    }
                });
            });

            return lancamento;
        }

        /// <summary>
        /// Lists active checklists that have no entry yet for the filter's Empresa, Revenda and
        /// Contato. This is the set a user can still start for that contact.
        /// </summary>
        public List<OfiChkChecklistResultModel> ObterListaOfiChkLancamentoNaoPreenchido(OfiChkLancamentoFiltroModel pFiltro, IDbTransaction transaction = null)
        {
            // The join to OFI_CHK_CHECKLIST_ITEM drops checklists with no items, and DISTINCT
            // folds the one row per item back to one row per checklist. Empresa and Revenda
            // restrict only the NOT EXISTS test against existing entries, not the definition
            // tables.
            String query = @"SELECT DISTINCT occ.CHECKLIST Checklist,
									    occ.EMPRESA Empresa,
									    occ.REVENDA Revenda,
									    occ.DES_CHECKLIST DesChecklist,
									    occ.ATIVO Ativo,
									    occ.OBRIGATORIO_OS ObrigatorioOs
						  FROM OFI_CHK_CHECKLIST occ,
							   OFI_CHK_CHECKLIST_ITEM occi
						 WHERE occ.CHECKLIST = occi.CHECKLIST
						   AND NOT EXISTS (SELECT 1
										 FROM OFI_CHK_LANCAMENTO ocl
										WHERE ocl.CHECKLIST = occ.CHECKLIST
										  AND ocl.EMPRESA = :Empresa
										  AND ocl.REVENDA = :Revenda
										  AND ocl.CONTATO = :Contato)
						   AND occ.ATIVO = 'S' 
						ORDER BY occ.DES_CHECKLIST ";

            // The filter object supplies :Empresa, :Revenda and :Contato by property name.
            return DbContext.ObterLista<OfiChkChecklistResultModel>(query, pFiltro, transaction);
        }


        /// <summary>
        /// Lists saved entries of a company and branch, with the customer name reached through
        /// CAC_CONTATO and FAT_CLIENTE. Optional filters on contact, plate, name and date range are
        /// appended to the WHERE clause.
        /// </summary>
        public List<OfiChkLancamentoChecklistModel> ObterListaOfiChkLancamentoPreenchido(OfiChkLancamentoFiltroModel pFiltro, IDbTransaction transaction = null)
        {
            // The SELECT and FROM are kept apart from the WHERE text so that the optional
            // conditions below can be concatenated after the fixed ones.
            String query = @"SELECT ocl.EMPRESA Empresa,
							   ocl.REVENDA Revenda,
							   ocl.CONTATO Contato,
							   ocl.CHECKLIST Checklist,
							   occ.DES_CHECKLIST DesChecklist,
							   ocl.USUARIO Usuario,
							   fc.NOME Nome,
							   ocl.DTA_LANCAMENTO DtaLancamento
						  FROM OFI_CHK_LANCAMENTO ocl,
  							   OFI_CHK_CHECKLIST occ,
  							   CAC_CONTATO cc,
							   FAT_CLIENTE fc";

            // Unlike the other entry queries here, the checklist join also matches EMPRESA and
            // REVENDA. Entries whose checklist is inactive are excluded.
            String subquery = @"WHERE ocl.CHECKLIST = occ.CHECKLIST
							AND ocl.EMPRESA = occ.EMPRESA
							AND ocl.REVENDA = occ.REVENDA
							AND cc.EMPRESA = ocl.EMPRESA 
						    AND cc.REVENDA = ocl.REVENDA 
						    AND cc.CONTATO = ocl.CONTATO
						    AND fc.CLIENTE = cc.CLIENTE
						    AND ocl.EMPRESA = :Empresa
						    AND ocl.REVENDA = :Revenda
							AND occ.ATIVO = 'S'";


            // Contato is compared only when it has a value; otherwise every contact of the branch
            // qualifies.
            if (pFiltro.Contato != null)
            {
                subquery += " AND ocl.CONTATO = :Contato ";
            }
            if (!String.IsNullOrEmpty(pFiltro.Placa))
            {
                // The filter property itself is rewritten, so the caller's object holds the
                // pattern afterwards. For example, "abc1" becomes "%ABC1%" and matches any plate
                // containing ABC1 when the stored plate is upper case.
                pFiltro.Placa = "%" + pFiltro.Placa.ToUpper() + "%";
                subquery += " AND cc.PLACA LIKE :Placa ";
            }
            if (!String.IsNullOrEmpty(pFiltro.NomeCliente))
            {
                // Only the parameter is upper-cased; fc.NOME is compared as stored, so a name held
                // in mixed case is matched against the upper-case pattern as is.
                pFiltro.NomeCliente = "%" + pFiltro.NomeCliente.ToUpper() + "%";
                subquery += " AND fc.NOME LIKE :NomeCliente ";
            }

            // The date range applies only when DataInicio is set; a DataFim given without
            // DataInicio is ignored.
            if (pFiltro.DataInicio != null)
            {
                pFiltro.DataInicio = pFiltro.DataInicio.Value.Date.PrimeiraHora();
                // The start is moved to the PrimeiraHora of its date. When DataFim is null it
                // becomes the UltimaHora of the same day, so a single start date selects that one
                // day; otherwise DataFim's own UltimaHora is used.
                pFiltro.DataFim = pFiltro.DataFim is null ? pFiltro.DataInicio.Value.Date.UltimaHora() : pFiltro.DataFim.Value.UltimaHora();
                subquery += " AND (ocl.DTA_LANCAMENTO BETWEEN :DataInicio AND :DataFim) ";
            }

            // The space keeps the last FROM table and the WHERE keyword apart; the modified filter
            // supplies the LIKE patterns and normalized dates.
            return DbContext.ObterLista<OfiChkLancamentoChecklistModel>(query + " " + subquery, pFiltro, transaction);
        }

        /// <summary>
        /// Returns every photo row of one item of one entry, matched on all five key columns of
        /// identificadorRegistro.
        /// </summary>
        public List<OfiChkLancamentoItemFotoModel> ObterListaOfiChkLancamentoItemFoto(OfiChkLancamentoItemBaseModel identificadorRegistro, IDbTransaction transaction = null)
        {
            String query = @"SELECT EMPRESA Empresa,
							   REVENDA Revenda,
							   CONTATO Contato,
							   CHECKLIST Checklist,
							   ITEM_CHECKLIST ItemChecklist,
							   CHK_FOTO_ITEM ChkFotoItem,
							   FOTO Foto 
						  FROM OFI_CHK_LANCAMENTO_ITEM_FOTO 
						 WHERE EMPRESA = :Empresa
						   AND REVENDA = :Revenda
						   AND CONTATO = :Contato
						   AND CHECKLIST = :Checklist
						   AND ITEM_CHECKLIST = :ItemChecklist";

            return  DbContext.ObterLista<OfiChkLancamentoItemFotoModel>(query, identificadorRegistro, transaction);
        }

        /// <summary>
        /// Busca foto (registro principal)
        /// </summary>
        public List<OfiChkLancamentoFotoModel> ObterListaOfiChkLancamentoFoto(OfiChkLancamentoBaseModel identificadorRegistro, IDbTransaction transaction = null)
        {
            String query = @"SELECT EMPRESA Empresa,
							   REVENDA Revenda,
							   CONTATO Contato,
							   CHECKLIST Checklist,
							   CHK_FOTO ChkFoto,
							   FOTO Foto 
						  FROM OFI_CHK_LANCAMENTO_FOTO  
						 WHERE EMPRESA = :Empresa
						   AND REVENDA = :Revenda
						   AND CONTATO = :Contato
						   AND CHECKLIST = :Checklist";

            return DbContext.ObterLista<OfiChkLancamentoFotoModel>(query, identificadorRegistro, transaction);
        }

        /// <summary>
        /// Loads the answered items of one entry. When simplificado is false, each item's Fotos is
        /// also filled with one further query per item.
        /// </summary>
        private List<OfiChkLancamentoItemModel> ObterListaOfiChkLancamentoItem(OfiChkLancamentoBaseModel identificadorRegistro, Boolean simplificado, IDbTransaction transaction = null)
        {
            // Inner joins to OFI_CHK_ITEM and OFI_CHK_CATEGORIA supply Categoria and DesCategoria.
            // An entry item whose definition item or category row is absent is therefore left out
            // of the result.
            String query = @"SELECT ocli.EMPRESA Empresa,
							   ocli.REVENDA Revenda,
							   ocli.CONTATO Contato,
							   ocli.CHECKLIST Checklist,
							   ocli.ITEM_CHECKLIST ItemChecklist,
							   ocli.DES_ITEM_CHECKLIST DesItemChecklist,
							   occ.CATEGORIA Categoria,
							   occ.DES_CATEGORIA DesCategoria,
							   ocli.OK Ok,
							   ocli.NA Na,
							   ocli.OBSERVACAO Observacao
						  FROM OFI_CHK_LANCAMENTO_ITEM ocli,
  							   OFI_CHK_ITEM oci,
  							   OFI_CHK_CATEGORIA occ 
						 WHERE ocli.ITEM_CHECKLIST = oci.ITEM_CHECKLIST
						   AND oci.CATEGORIA = occ.CATEGORIA 
						   and ocli.EMPRESA = :Empresa
						   AND ocli.REVENDA = :Revenda
						   AND ocli.CONTATO = :Contato
						   AND ocli.CHECKLIST = :Checklist";

            // Only this first query receives the transaction; the per-item photo queries below are
            // called without it.
            var listaItens = DbContext.ObterLista<OfiChkLancamentoItemModel>(query, identificadorRegistro, transaction);
            var itens = new List<OfiChkLancamentoItemModel>();

            if (!simplificado)
            {
                listaItens.ForEach(item =>
                {
                    var idFoto = new OfiChkLancamentoItemBaseModel()
                    {
                        Empresa = item.Empresa,
                        Revenda = item.Revenda,
                        Checklist = item.Checklist,
                        Contato = item.Contato,
                        ItemChecklist = item.ItemChecklist,
                    };
                    // Each item costs one more round trip, so an entry with 20 items runs 21
                    // queries in this method.
                    item.Fotos = ObterListaOfiChkLancamentoItemFoto(idFoto);
                    itens.Add(item);
                });
            }
            else
            {
                // In simplified mode the query result is returned as is, and Fotos keeps whatever
                // default the model gives it.
                itens = listaItens;
            }

            return itens;
        }

        /// <summary>
        /// Returns every entry of a company and branch with header photos and items, including item
        /// photos. There is no paging or further filter.
        /// </summary>
        public List<OfiChkLancamentoModel> ObterListaOfiChkLancamento(int empresa, int revenda, IDbTransaction transaction = null)
        {
            // There is no join to OFI_CHK_CHECKLIST, so DesChecklist is not filled and entries of
            // inactive checklists are included, unlike ObterRegistroOfiChkLancamento.
            String query = @"SELECT EMPRESA Empresa,
						       REVENDA Revenda,
							   CONTATO Contato,
							   CHECKLIST Checklist,
							   USUARIO Usuario,
							   DTA_LANCAMENTO DtaLancamento,
							   NIVEL_COMBUSTIVEL NivelCombustivel,
							   KILOMETRAGEM Kilometragem,
							   NRO_PRISMA NroPrisma,
							   COR_PRISMA CorPrisma,
							   OBSERVACAO Observacao,
							   STATUS Status,
							   ASSINATURA Assinatura
						  FROM OFI_CHK_LANCAMENTO  
						 WHERE EMPRESA = :empresa 
						   AND REVENDA = :revenda ";

            // The anonymous object's lower-case property names match the :empresa and :revenda
            // placeholders.
            var lista = DbContext.ObterLista<OfiChkLancamentoModel>(query, new { empresa = empresa, revenda = revenda }, transaction);
            var retorno = new List<OfiChkLancamentoModel>();

            foreach (var lancamento in lista)
            {
                var idRegistro = new OfiChkLancamentoBaseModel()
                {
                    Empresa = lancamento.Empresa,
                    Revenda = lancamento.Revenda,
                    Checklist = lancamento.Checklist,
                    Contato = lancamento.Contato
                };
                // Each entry adds one photo query, one item query and one photo query per item.
                // For example, 10 entries with 5 items each run 1 + 10 × (1 + 1 + 5) = 71 queries.
                lancamento.Fotos = ObterListaOfiChkLancamentoFoto(idRegistro);
                lancamento.Itens = ObterListaOfiChkLancamentoItem(idRegistro, false);
                retorno.Add(lancamento);
            }

            return retorno;
        }

        /// <summary>
        /// The full entry, photos included (not simplified).
        /// </summary>
        public OfiChkLancamentoModel ObterRegistroOfiChkLancamento(OfiChkLancamentoBaseModel identificadorRegistro, IDbTransaction transaction = null)
        {
            return ObterRegistroOfiChkLancamento(identificadorRegistro, false, transaction);
        }

        /// <summary>
        /// Loads one entry by its four-part key. simplificado true skips both header photos and
        /// item photos but still loads the items.
        /// </summary>
        public OfiChkLancamentoModel ObterRegistroOfiChkLancamento(OfiChkLancamentoBaseModel identificadorRegistro, Boolean simplificado, IDbTransaction transaction = null)
        {
            String query = @"SELECT ocl.EMPRESA Empresa,
							   ocl.REVENDA Revenda,
							   ocl.CONTATO Contato,
							   ocl.CHECKLIST Checklist,
							   occ.DES_CHECKLIST DesChecklist,
							   ocl.USUARIO Usuario,
							   ocl.DTA_LANCAMENTO DtaLancamento,
							   ocl.NIVEL_COMBUSTIVEL NivelCombustivel,
							   ocl.KILOMETRAGEM Kilometragem,
							   ocl.NRO_PRISMA NroPrisma,
							   ocl.COR_PRISMA CorPrisma,
							   ocl.OBSERVACAO Observacao,
							   ocl.STATUS Status,
							   ocl.ASSINATURA Assinatura
						  FROM OFI_CHK_LANCAMENTO ocl,
							   OFI_CHK_CHECKLIST occ
						 WHERE ocl.CHECKLIST = occ.CHECKLIST
						   AND ocl.EMPRESA = :Empresa
						   AND ocl.REVENDA = :Revenda
						   AND ocl.CONTATO = :Contato
						   AND ocl.CHECKLIST = :Checklist
						   AND occ.ATIVO = 'S'";

            // The result is null both when the key has no entry and when its checklist is
            // inactive; nothing further is loaded in that case.
            OfiChkLancamentoModel registro = DbContext.Obter<OfiChkLancamentoModel>(query, identificadorRegistro, transaction);

            if (registro != null)
            {
                // Header photos are read only in full mode. The items' photos follow the same flag
                // inside ObterListaOfiChkLancamentoItem.
                if (!simplificado)
                {
                    registro.Fotos = ObterListaOfiChkLancamentoFoto(identificadorRegistro);
                }
                registro.Itens = ObterListaOfiChkLancamentoItem(identificadorRegistro, simplificado);
            }

            return registro;
        }

        /// <summary>
        /// Reads customer name, vehicle model, plate and consultant for one entry, for the report's
        /// vehicle section.
        /// </summary>
        public OfiChkLancamentoVeiculo ObterRegistroOfiChkLancamentoVeiculo(OfiChkLancamentoBaseModel identificador, IDbTransaction transaction = null)
        {
            // Although OFI_ATENDIMENTO is left-joined, the inner joins that follow compare against
            // OA columns. An entry without a matching visit, contact, customer or salesperson row
            // therefore returns no record. Only VEI_MODELO stays optional, leaving Veiculo null
            // when the model is not found.
            String query = @"SELECT 
								OCL.EMPRESA, 
								OCL.REVENDA, 
								OCL.USUARIO, 
								OCL.CONTATO, 
								OCL.CHECKLIST, 
								FC.NOME Cliente,
                                VM.DES_MODELO Veiculo,
								OA.PLACA Placa,
								FV.NOME Consultor
						FROM 
							OFI_CHK_LANCAMENTO OCL
						LEFT JOIN 
							OFI_ATENDIMENTO OA ON (OCL.EMPRESA = OA.EMPRESA 
												AND OCL.REVENDA = OA.REVENDA 
												AND OCL.CONTATO = OA.CONTATO) 
						INNER JOIN 
							CAC_CONTATO CC ON (CC.EMPRESA = OA.EMPRESA 
                                            AND CC.REVENDA = OA.REVENDA 
                                            AND CC.CONTATO = OA.CONTATO)
						INNER JOIN 
							FAT_CLIENTE FC ON FC.CLIENTE = CC.CLIENTE
						INNER JOIN 
							FAT_VENDEDOR FV ON (FV.EMPRESA = OA.EMPRESA 
                                            AND FV.REVENDA = OA.REVENDA 
                                            AND FV.VENDEDOR = OA.VENDEDOR) 
						LEFT JOIN 
							VEI_MODELO VM ON (OA.EMPRESA = VM.EMPRESA 
											AND OA.MODELO = VM.MODELO) 
						WHERE
							OCL.EMPRESA = :Empresa 
							AND OCL.REVENDA = :Revenda
							AND OCL.CONTATO = :Contato
							AND OCL.CHECKLIST = :Checklist";

            return DbContext.Obter<OfiChkLancamentoVeiculo>(query, identificador, transaction);

        }


        /// <summary>
        /// Inserts item photos inside the caller's transaction. It neither opens nor commits one,
        /// and it iterates the list directly, so the list must not be null.
        /// </summary>
        private void CriaRegistroOfiChkLancamentoItemFoto(List<OfiChkLancamentoItemFotoModel> registro, IDbTransaction transaction = null)
        {
            String query = @"INSERT INTO OFI_CHK_LANCAMENTO_ITEM_FOTO (EMPRESA, REVENDA, CONTATO, CHECKLIST, ITEM_CHECKLIST, CHK_FOTO_ITEM, FOTO)
							VALUES (:Empresa, :Revenda, :Contato, :Checklist, :ItemChecklist, :ChkFotoItem, :Foto)";

            foreach (var item in registro)
            {
                // The number is fetched per photo and written back onto the model before its
                // INSERT, so after the call each model carries the CHK_FOTO_ITEM it was stored
                // under.
                item.ChkFotoItem = funcoesGerais.BuscaProximoNumero(item.Empresa, item.Revenda, "OFI_CHK_LANCAMENTO_ITEM_FOTO", "CHK_FOTO_ITEM");
                DbContext.Execute(query, item, transaction);
            }

        }

        /// <summary>
        /// Inserts entry items one by one in the caller's transaction and, after each item, that
        /// item's photos.
        /// </summary>
        private void CriaRegistroOfiChkLancamentoItem(List<OfiChkLancamentoItemModel> registro, IDbTransaction transaction = null)
        {
            String query = @"INSERT INTO OFI_CHK_LANCAMENTO_ITEM (EMPRESA, REVENDA, CONTATO, CHECKLIST, ITEM_CHECKLIST, DES_ITEM_CHECKLIST, OK, NA, OBSERVACAO)
							VALUES (:Empresa, :Revenda, :Contato, :Checklist, :ItemChecklist, :DesItemChecklist, :Ok, :Na, :Observacao)";

            foreach (var item in registro)
            {
                // Photos go in only when the item INSERT reports affected rows. item.Fotos is then
                // iterated directly, so it must be a list, possibly empty.
                if (DbContext.Execute(query, item, transaction) > 0)
                {
                    // Item photos are inserted in the same transaction that created the item, so
                    // a later rollback undoes them too.
                    CriaRegistroOfiChkLancamentoItemFoto(item.Fotos, transaction);
                }

            }
        }
        /// <summary>
        /// Inserts header photos in the caller's transaction, assigning each one's CHK_FOTO onto
        /// the model first.
        /// </summary>
        private void CriaRegistroOfiChkLancamentoFoto(List<OfiChkLancamentoFotoModel> registro, IDbTransaction transaction = null)
        {
            String query = @"INSERT INTO OFI_CHK_LANCAMENTO_FOTO (EMPRESA, REVENDA, CONTATO, CHECKLIST, CHK_FOTO, FOTO) 
							VALUES (:Empresa, :Revenda, :Contato, :Checklist, :ChkFoto, :Foto)";

            foreach (var item in registro)
            {
                item.ChkFoto = funcoesGerais.BuscaProximoNumero(item.Empresa, item.Revenda, "OFI_CHK_LANCAMENTO_FOTO", "CHK_FOTO");
                DbContext.Execute(query, item, transaction);
            }
        }

        /// <summary>
        /// Inserts a single header photo. It has no transaction handling of its own: it runs in the
        /// given transaction or with none, and exceptions propagate unwrapped.
        /// </summary>
        public string CriaRegistroOfiChkLancamentoFoto(OfiChkLancamentoFotoModel registro, IDbTransaction transaction = null)
        {


            String query = @"INSERT INTO OFI_CHK_LANCAMENTO_FOTO (EMPRESA, REVENDA, CONTATO, CHECKLIST, CHK_FOTO, FOTO) 
							VALUES (:Empresa, :Revenda, :Contato, :Checklist, :ChkFoto, :Foto)";

            // CHK_FOTO is taken before the INSERT, so a number is consumed even when no row is
            // written.
            registro.ChkFoto = funcoesGerais.BuscaProximoNumero(registro.Empresa, registro.Revenda, "OFI_CHK_LANCAMENTO_FOTO", "CHK_FOTO");
            if (DbContext.Execute(query, registro, transaction) > 0)
            {
                return "Registro gravado com sucesso";
            }
            return "Nenhum registro foi gravado";
        }
        /// <summary>
        /// Inserts a single item photo. When no transaction is given, it runs in its own
        /// transaction.
        /// </summary>
        public string CriaRegistroOfiChkLancamentoItemFoto(OfiChkLancamentoItemFotoModel registro, IDbTransaction transaction = null)
        {
            String query = @"INSERT INTO OFI_CHK_LANCAMENTO_ITEM_FOTO (EMPRESA, REVENDA, CONTATO, CHECKLIST, ITEM_CHECKLIST, CHK_FOTO_ITEM, FOTO)
							VALUES (:Empresa, :Revenda, :Contato, :Checklist, :ItemChecklist, :ChkFotoItem, :Foto)";


            // The number is fetched before any transaction is opened, so this lookup is not part
            // of the transaction started below.
            registro.ChkFotoItem = funcoesGerais.BuscaProximoNumero(registro.Empresa, registro.Revenda, "OFI_CHK_LANCAMENTO_ITEM_FOTO", "CHK_FOTO_ITEM");

            // executarCommit records whether this method opened the transaction; only then does it
            // commit or roll back, and otherwise the caller owns the outcome.
            bool executarCommit = false;
            // Inicia a Trasation caso seja null
            if (transaction == null)
            {
                transaction = DbContext.BeginTrasaction();
                executarCommit = true;
            }
            try
            {
                if (DbContext.Execute(query, registro, transaction) > 0)
                {
                    // Faz o commit da Trasation caso ela seja iniciada aqui
                    if (executarCommit)
                    {
                        DbContext.CommitTransaction();
                    }

                    return "Registro gravado com sucesso";
                }
                return "Nenhum registro foi gravado";
            }
            catch
            {
                // Rollback caso dê algum erro e a transaction tenha sido inicializada aqui
                if (executarCommit)
                {
                    DbContext.RollbackTransaction();
                }
                // The original exception's message is not included here, unlike in
                // CriaRegistroOfiChkLancamento.
                throw new BeltaroException("Erro ao atualizar registro na tabela 'OFI_CHK_LANCAMENTO_ITEM_FOTO'. Verifique se a tabela está em uso, ou se há alguma FK vinculada.");

            }
        }


        /// <summary>
        /// Saves a full entry: header, header photos, items and item photos in one transaction.
        /// When Itens is null or empty, the items are generated from the checklist definition.
        /// </summary>
        public String CriaRegistroOfiChkLancamento(OfiChkLancamentoModel registro, IDbTransaction transaction = null)
        {

            // Runs before any transaction is opened and outside the try, so an exception it raises
            // reaches the caller as is, without the BeltaroException wrapper.
            ValidaKmInformadoChk(registro.Empresa, registro.Revenda, registro.Kilometragem, registro.Contato);
            // Any DtaLancamento set by the caller, including the one from
            // CarregaChecklistLancamento, is replaced by the current time.
            registro.DtaLancamento = DateTime.Now;
            String query = @"INSERT INTO OFI_CHK_LANCAMENTO (EMPRESA, 
															REVENDA, 
															CONTATO,
															CHECKLIST, 
															USUARIO, 
															DTA_LANCAMENTO, 
															NIVEL_COMBUSTIVEL, 
															KILOMETRAGEM, 
															NRO_PRISMA, 
															COR_PRISMA, 
															OBSERVACAO, 
															STATUS,
															ASSINATURA) 
							VALUES (:Empresa, 
									:Revenda, 
									:Contato, 
									:Checklist, 
									:Usuario, 
									:DtaLancamento, 
									:NivelCombustivel, 
									:Kilometragem, 
									:NroPrisma, 
									:CorPrisma, 
									:Observacao, 
									:Status,
									:Assinatura)";

            bool executarCommit = false;
            // Inicia a Trasation caso seja null
            if (transaction == null)
            {
                transaction = DbContext.BeginTrasaction();
                executarCommit = true;
            }

            try
            {

                // The header must go in first; the photo and item inserts below reuse its keys and
                // run only when the header reports affected rows.
                if (DbContext.Execute(query, registro, transaction) > 0)
                {
                    // Both null and an empty list lead to generation. Generated items copy the
                    // header's keys, including Contato, but carry only ItemChecklist and
                    // DesItemChecklist from the definition; Ok, Na, Observacao and Fotos stay at
                    // the model's defaults.
                    if (registro.Itens == null || registro.Itens?.Count == 0)
                    {
                        var itensChecklist = moduloChecklist.ObterListaChecklistItem(registro.Checklist);
                        registro.Itens = new List<OfiChkLancamentoItemModel>();
                        foreach (var item in itensChecklist)
                        {
                            registro.Itens.Add(new OfiChkLancamentoItemModel
                            {
                                Empresa = registro.Empresa,
                                Revenda = registro.Revenda,
                                Contato = registro.Contato,
                                Checklist = registro.Checklist,
                                ItemChecklist = item.ItemChecklist,
                                DesItemChecklist = item.DesItemChecklist
                            });
                        }
                    }

                    // Header photos are written before the items. An empty or null Fotos list
                    // skips the call.
                    if (registro.Fotos?.Count > 0)
                    {
                        CriaRegistroOfiChkLancamentoFoto(registro.Fotos, transaction);
                    }

                    //Cria os itens lançados e fotos item
                    if (registro.Itens?.Count > 0)
                    {
                        CriaRegistroOfiChkLancamentoItem(registro.Itens, transaction);
                    }

                    // Faz o commit da Trasation caso ela seja iniciada aqui
                    if (executarCommit)
                    {
                        DbContext.CommitTransaction();
                    }

                    return "Registro gravado com sucesso";
                }
                return "Nenhum registro foi gravado";
            }
            catch (Exception ex)
            {
                // Rollback caso dê algum erro e a transaction tenha sido inicializada aqui
                if (executarCommit)
                {
                    DbContext.RollbackTransaction();
                }
                // The rollback happens only when the transaction was opened here; with a caller's
                // transaction, the caller must roll back. The new exception appends ex.Message to
                // its text.
                throw new BeltaroException("Erro ao gravar registro na tabela 'OFI_CHK_LANCAMENTO'. Verifique se a tabela está em uso, ou se há alguma FK vinculada." + ex.Message);

            }
        }

        /// <summary>
        /// Checks the given mileage through the work-order module. The chassis is looked up for the
        /// contact, and the mileage is passed as text.
        /// </summary>
        public bool ValidaKmInformadoChk(int empresa, int revenda, int km, long contato)
        {
            // A new OfiAtendimentoModulo is created on each call, without this module's context or
            // transaction.
            string chassi = new OfiAtendimentoModulo().ObterChassi(empresa, revenda, contato);
            return aberturaOS.VerificaKm(empresa, revenda, contato, km.ToString(), null, chassi);

        }
        public int? ObtemKilometragemAtendimento(int empresa, int revenda, long contato, int? nroOs)
        {
            // The work-order number filter is spliced into the join only when nroOs has a value.
            // Without it, the most recent order of the visit is used. The work order's mileage
            // takes priority over the checklist's. Every join is scoped by company and branch.
            var query = $@"SELECT
								COALESCE(OOS.KILOMETRAGEM,
								chk.KILOMETRAGEM) AS KILOMETRAGEM
							FROM
								OFI_ATENDIMENTO oati
							LEFT JOIN
							OFI_ORDEM_SERVICO OOS
							ON
								OOS.CONTATO = oati.CONTATO
								AND OOS.EMPRESA = oati.EMPRESA
								AND OOS.REVENDA = oati.REVENDA
								{(nroOs.HasValue ? " AND OOS.NRO_OS = :nroOs " : " ")}
							LEFT JOIN
							OFI_CHK_LANCAMENTO chk
							ON
								chk.CONTATO = oati.CONTATO
								AND chk.EMPRESA = :empresa
								AND chk.REVENDA = :revenda
							WHERE
								oati.CONTATO = :contato
								AND oati.EMPRESA = :empresa
								AND oati.REVENDA = :revenda
							ORDER BY OOS.NRO_OS DESC, chk.DTA_LANCAMENTO DESC ";

            // No transaction is passed, so this read runs outside any transaction the caller
            // holds. nroOs is always supplied in the anonymous object even when the SQL has no
            // :nroOs placeholder.
            return DbContext.ObterScalar<int?>(query, new
            {
                empresa,
                revenda,
                contato,
                nroOs

            });
        }

        /// <summary>
        /// Updates the editable header fields of one entry and, when items are supplied, their
        /// answers, in one transaction.
        /// </summary>
        public string AlteraRegistroOfiChkLancamento(OfiChkLancamentoModel registro, IDbTransaction transaction = null)
        {
            // Only these seven columns change; the key columns, USUARIO and DTA_LANCAMENTO keep
            // their stored values, and photos are not touched.
            String query = @"UPDATE OFI_CHK_LANCAMENTO SET 
							NIVEL_COMBUSTIVEL = :NivelCombustivel,
							KILOMETRAGEM = :Kilometragem,
							NRO_PRISMA = :NroPrisma,
							COR_PRISMA = :CorPrisma,
							OBSERVACAO = :Observacao,
							STATUS = :Status,
							ASSINATURA = :Assinatura
					  WHERE CHECKLIST = :Checklist
						AND EMPRESA = :Empresa
						AND REVENDA = :Revenda
						AND CONTATO = :Contato";

            bool executarCommit = false;
            // Inicia a Trasation caso seja null
            if (transaction == null)
            {
                transaction = DbContext.BeginTrasaction();
                executarCommit = true;
            }

            try
            {
                // Items are updated only if the header row matched. When zero rows are affected,
                // a transaction opened here is rolled back before returning.
                if (DbContext.Execute(query, registro, transaction) > 0)
                {
                    if (registro.Itens != null && registro.Itens.Count > 0)
                    {
                        // The transaction is passed on, so AlteraRegistroOfiChkLancamentoItem sees
                        // a non-null transaction and neither commits nor rolls back. Header and
                        // items therefore succeed or fail together here.
                        AlteraRegistroOfiChkLancamentoItem(registro.Itens, transaction);
                    }

                    // Faz o commit da Trasation caso ela seja iniciada aqui
                    if (executarCommit)
                    {
                        DbContext.CommitTransaction();
                    }

                    return "Registro atualizado com sucesso";
                }
                if (executarCommit)
                {
                    DbContext.RollbackTransaction();
                }
                return "Nenhum registro foi atualizado";
            }
            catch
            {
                // Rollback caso dê algum erro e a transaction tenha sido inicializada aqui
                if (executarCommit)
                {
                    DbContext.RollbackTransaction();
                }
                throw new BeltaroException("Erro ao atualizar registro na tabela 'OFI_CHK_LANCAMENTO'. Verifique se a tabela está em uso, ou se há alguma FK vinculada.");

            }
        }


        /// <summary>
        /// Deletes an entry and all of its child rows matched on the same four-part key.
        /// </summary>
        public String ExcluiRegistroOfiChkLancamento(OfiChkLancamentoBaseModel registro, IDbTransaction transaction = null)
        {
            bool executarCommit = false;
            // Inicia a Trasation caso seja null
            if (transaction == null)
            {
                transaction = DbContext.BeginTrasaction();
                executarCommit = true;
            }

            try
            {
                // Children go first and the header last: item photos, items, header photos, then
                // the header. This is the reverse of the insert order in
                // CriaRegistroOfiChkLancamento. Child delete counts are not checked, and zero is
                // accepted.
                String queryFotoItem = @"DELETE OFI_CHK_LANCAMENTO_ITEM_FOTO
							  WHERE CHECKLIST = :Checklist
								AND EMPRESA = :Empresa
								AND REVENDA = :Revenda
								AND CONTATO = :Contato";
                DbContext.Execute(queryFotoItem, registro, transaction);

                String queryItem = @"DELETE OFI_CHK_LANCAMENTO_ITEM
						  WHERE CHECKLIST = :Checklist
							AND EMPRESA = :Empresa
							AND REVENDA = :Revenda
							AND CONTATO = :Contato";
                DbContext.Execute(queryItem, registro, transaction);

                String queryFoto = @"DELETE OFI_CHK_LANCAMENTO_FOTO
						  WHERE CHECKLIST = :Checklist
							AND EMPRESA = :Empresa
							AND REVENDA = :Revenda
							AND CONTATO = :Contato";
                DbContext.Execute(queryFoto, registro, transaction);

                String queryRequisicao = @"DELETE OFI_CHK_LANCAMENTO
						  WHERE CHECKLIST = :Checklist
							AND EMPRESA = :Empresa
							AND REVENDA = :Revenda
							AND CONTATO = :Contato";

                // The result message is based only on the header delete. When the header is
                // missing, child deletes in a transaction opened here are rolled back.
                if (DbContext.Execute(queryRequisicao, registro, transaction) > 0)
                {
                    // Faz o commit da Trasation caso ela seja iniciada aqui
                    if (executarCommit)
                    {
                        DbContext.CommitTransaction();
                    }

                    return "Registro excluído com sucesso";
                }
                if (executarCommit)
                {
                    DbContext.RollbackTransaction();
                }
                return "Nenhum registro foi excluído";
            }
            catch
            {
                // Rollback caso dê algum erro e a transaction tenha sido inicializada aqui
                if (executarCommit)
                {
                    DbContext.RollbackTransaction();
                }
                throw new BeltaroException("Erro ao excluir registro na tabela 'OFI_CHK_LANCAMENTO'. Verifique se a tabela está em uso, ou se há alguma FK vinculada.");

            }
        }
        /// <summary>
        /// Updates Ok, Na and Observacao of each item by its five-part key. It opens its own
        /// transaction only when called without one.
        /// </summary>
        public String AlteraRegistroOfiChkLancamentoItem(List<OfiChkLancamentoItemModel> registro, IDbTransaction transaction = null)
        {
            String query = @"UPDATE OFI_CHK_LANCAMENTO_ITEM SET 
							OK = :Ok,
							NA = :Na,
							OBSERVACAO = :Observacao
					  WHERE CHECKLIST = :Checklist
						AND ITEM_CHECKLIST = :ItemChecklist
						AND EMPRESA = :Empresa
						AND REVENDA = :Revenda
						AND CONTATO = :Contato";

            bool executarCommit = false;
            // Inicia a Trasation caso seja null
            if (transaction == null)
            {
                transaction = DbContext.BeginTrasaction();
                executarCommit = true;
            }

            try
            {
                // This counts items sent, not rows matched. A list of 4 yields the success message
                // even if no UPDATE found its row, while an empty list yields the "Nenhum"
                // message.
                int registrosAlterados = 0;
                foreach (var item in registro)
                {
                    DbContext.Execute(query, item, transaction);
                    registrosAlterados++;
                }

                // Faz o commit da Trasation caso ela seja iniciada aqui
                if (executarCommit)
                {
                    DbContext.CommitTransaction();
                }

                if (registrosAlterados > 0)
                {
                    return "Registro atualizado com sucesso";
                }
                return "Nenhum registro foi atualizado";
            }
            catch
            {
                // Rollback caso dê algum erro e a transaction tenha sido inicializada aqui
                if (executarCommit)
                {
                    DbContext.RollbackTransaction();
                }
                throw new BeltaroException("Erro ao atualizar registro na tabela 'OFI_CHK_LANCAMENTO_ITEM'. Verifique se a tabela está em uso, ou se há alguma FK vinculada.");

            }
        }


        /// <summary>
        /// Deletes one header photo identified by CHK_FOTO along with the entry key.
        /// </summary>
        public String ExcluiRegistroOfiChkLancamentoFoto(OfiChkLancamentoFotoBaseModel registro, IDbTransaction transaction = null)
        {
            bool executarCommit = false;
            // Inicia a Trasation caso seja null
            if (transaction == null)
            {
                transaction = DbContext.BeginTrasaction();
                executarCommit = true;
            }

            try
            {
                String query = @"DELETE FROM OFI_CHK_LANCAMENTO_FOTO 
							 WHERE CHECKLIST = :Checklist
							   AND EMPRESA = :Empresa 
							   AND REVENDA = :Revenda
							   AND CONTATO = :Contato
							   AND CHK_FOTO = :ChkFoto";

                int rows = DbContext.Execute(query, registro, transaction);

                // Faz o commit da Trasation caso ela seja iniciada aqui
                if (executarCommit)
                {
                    // The commit happens before the row count is checked, so a delete that matched
                    // nothing still ends a self-opened transaction with a commit.
                    DbContext.CommitTransaction();
                }

                if (rows > 0)
                {
                    // The count comes from the DELETE, for example "1 Registro(s) excluído(s) com
                    // sucesso".
                    return $"{rows} Registro(s) excluído(s) com sucesso";
                }
                return "Nenhum registro foi excluído.";
            }
            catch
            {
                // Rollback caso dê algum erro e a transaction tenha sido inicializada aqui
                if (executarCommit)
                {
                    DbContext.RollbackTransaction();
                }
                throw new BeltaroException("Erro ao excluir registro na tabela 'OFI_CHK_LANCAMENTO_FOTO'. Verifique se a tabela está em uso, ou se há alguma FK vinculada.");

            }
        }

        /// <summary>
        /// Deletes one item photo identified by ITEM_CHECKLIST and CHK_FOTO_ITEM along with the
        /// entry key. Its transaction handling follows ExcluiRegistroOfiChkLancamentoFoto.
        /// </summary>
        public String ExcluiRegistroOfiChkLancamentoItemFoto(OfiChkLancamentoItemFotoBaseModel registro, IDbTransaction transaction = null)
        {
            bool executarCommit = false;
            // Inicia a Trasation caso seja null
            if (transaction == null)
            {
                transaction = DbContext.BeginTrasaction();
                executarCommit = true;
            }

            try
            {
                String query = @"DELETE FROM OFI_CHK_LANCAMENTO_ITEM_FOTO 
							 WHERE CHECKLIST = :Checklist
							   AND EMPRESA = :Empresa 
							   AND REVENDA = :Revenda
							   AND CONTATO = :Contato
							   AND ITEM_CHECKLIST = :ItemChecklist
							   AND CHK_FOTO_ITEM = :ChkFotoItem";

                int rows = DbContext.Execute(query, registro, transaction);

                // Faz o commit da Trasation caso ela seja iniciada aqui
                if (executarCommit)
                {
                    DbContext.CommitTransaction();
                }

                if (rows > 0)
                {
                    return $"{rows} Registro(s) excluído(s) com sucesso";
                }
                return "Nenhum registro foi excluído.";
            }
            catch
            {
                // Rollback caso dê algum erro e a transaction tenha sido inicializada aqui
                if (executarCommit)
                {
                    DbContext.RollbackTransaction();
                }
                throw new BeltaroException("Erro ao excluir registro na tabela 'OFI_CHK_LANCAMENTO_ITEM_FOTO'. Verifique se a tabela está em uso, ou se há alguma FK vinculada.");

            }
        }

        /// <summary>
        /// Modifica a query do metodo <see cref="ObterListaOfiChkLancamentoStatus"/> para ser paginável
        /// </summary>
        public SQLPaginacaoResultado<OfiChkLancamentoChecklistStatusModel> ObterListaOfiChkLancamentoStatusPaginado
            (SQLPaginacaoRequest<FiltroCheckListFichaSeguimentoAutoShopModel
                                , OfiChkLancamentoFiltroModel> pFiltro)
        {
            // Any ordering set by the caller is replaced; pages are always sorted newest entry
            // first.
            pFiltro.Ordenar = new SQLPaginacaoRequestOrdenar()
            {
                Coluna = "OCL.DTA_LANCAMENTO",
                Ordem = "DESC"
            };
            // DadosAdicionais is both the source of the SQL text and the object
            // GetSQLObterListaOfiChkLancamentoStatus rewrites with LIKE patterns, so it must be
            // the same instance that later supplies the parameters.
            var query = GetSQLObterListaOfiChkLancamentoStatus(pFiltro.DadosAdicionais);
            var sql = new SQLPaginacao();
            // DbContextReadOnly is set to true for this listing.
            return sql.SQLPaginationExecute<FiltroCheckListFichaSeguimentoAutoShopModel, OfiChkLancamentoFiltroModel, OfiChkLancamentoChecklistStatusModel>(pFiltro, query, DbContextReadOnly: true);
        }

        /// <summary>
        /// Builds the status-listing SQL and rewrites the filter's NomeCliente and Placa into LIKE
        /// patterns. The same filter must then be used as the parameter source.
        /// </summary>
        public String GetSQLObterListaOfiChkLancamentoStatus(OfiChkLancamentoFiltroModel filtro)
        {
            String subQuery = String.Empty;
            // Contato is used only when no plate is given. With Placa "xy" and Contato 5, only the
            // plate condition is added.
            if (String.IsNullOrWhiteSpace(filtro.Placa))
            {
                if (filtro.Contato != null )
                {
                    subQuery = " AND OCL.CONTATO = :Contato ";
                }
            }
            if (!String.IsNullOrWhiteSpace(filtro.NomeCliente))
            {
                // The name is wrapped but not upper-cased. "Ana" becomes "%Ana%" and is compared
                // with FC.NOME as stored.
                filtro.NomeCliente = "%" + filtro.NomeCliente + "%";
                subQuery += " AND FC.NOME LIKE :NomeCliente ";
            }
            if (!String.IsNullOrWhiteSpace(filtro.Placa))
            {
                // Upper-cased and wrapped, so "abc" becomes "%ABC%". Both rewrites happen in place
                // on the filter.
                filtro.Placa = "%" + filtro.Placa.ToUpper() + "%";
                subQuery += " AND OA.PLACA LIKE :Placa ";
            }

            // LANCTO counts every item row per entry; because it inner-joins items, entries with
            // no items are absent. TotalItensPreenchidos counts items joined only when OK is not
            // 'P' or NA is not 'N', with nulls treated as 'P' and 'N'. An item with both null is
            // therefore not counted. Situacao is 7 when SERVICO_EXTERNO is 8, 6 when SITUACAO is 0
            // and a budget exists, and otherwise SITUACAO. The CASE expressions are repeated in
            // GROUP BY, so a change to one must be mirrored there.
            String query = $@"SELECT 
									LANCTO.CHECKLIST, 
									OCC.DES_CHECKLIST DesChecklist,
									LANCTO.EMPRESA, 
									LANCTO.REVENDA, 
									LANCTO.CONTATO, 
									LANCTO.TOTAL_ITENS TotalItens, 
									COUNT(OCLI.ITEM_CHECKLIST) TotalItensPreenchidos, 
									OCL.DTA_LANCAMENTO DtaLancamento,
									OCL.STATUS Status, 
									CASE
										WHEN OCL.STATUS = 'C' THEN
											'CONCLUÍDO'
										ELSE
											'EM ANDAMENTO'
									END DesStatus,
									CASE 
										WHEN COALESCE(OOS.SERVICO_EXTERNO, 0) = 8 THEN 
											7 
										WHEN OA.SITUACAO = 0 AND OO.NRO_ORCAMENTO IS NOT NULL THEN 
											6 
										ELSE 
											OA.SITUACAO 
									END Situacao, 
									CASE 
										WHEN COALESCE(OOS.SERVICO_EXTERNO, 0) = 8 THEN 
											'FRENTE DE CAIXA' 
										WHEN OA.SITUACAO = 0 AND OO.NRO_ORCAMENTO IS NOT NULL THEN 
											'ORÇADO' 
										ELSE 
											CASE OA.SITUACAO 
												WHEN 0 THEN 
													'ABERTO' 
												WHEN 1 THEN 
													'ORDEM DE SERVIÇO' 
												WHEN 8 THEN 
													'CANCELADO' 
												WHEN 9 THEN 
													'ENCERRADO' 
												ELSE 
													'NÃO IDENTIFICADO' 
											END 
									END DesSituacao,
									OA.PLACA Placa,
									FC.NOME Cliente,
									FV.NOME Consultor,
                                    OOS.NRO_OS NroOs,
									OO.NRO_ORCAMENTO NroOrcamento,
                                    VM.DES_MODELO Veiculo
						FROM 
							(SELECT 
								OCL.CHECKLIST, 
								OCL.EMPRESA, 
								OCL.REVENDA, 
								OCL.CONTATO, 
								COUNT(1) TOTAL_ITENS 
							FROM 
								OFI_CHK_LANCAMENTO OCL, 
								OFI_CHK_LANCAMENTO_ITEM OCLI 
							WHERE 
								OCL.EMPRESA = OCLI.EMPRESA 
								AND OCL.REVENDA = OCLI.REVENDA 
								AND OCL.CONTATO = OCLI.CONTATO 
								AND OCL.CHECKLIST = OCLI.CHECKLIST 
							GROUP BY 
								OCL.CHECKLIST, 
								OCL.EMPRESA, 
								OCL.REVENDA, 
								OCL.CONTATO) LANCTO 
						INNER JOIN
							OFI_CHK_CHECKLIST OCC ON LANCTO.CHECKLIST = OCC.CHECKLIST
						INNER JOIN
							OFI_CHK_LANCAMENTO OCL ON (OCL.EMPRESA = LANCTO.EMPRESA 
														AND OCL.REVENDA = LANCTO.REVENDA 
														AND OCL.CONTATO = LANCTO.CONTATO 
														AND OCL.CHECKLIST = LANCTO.CHECKLIST)
						LEFT JOIN 
							OFI_CHK_LANCAMENTO_ITEM OCLI ON (OCL.EMPRESA = OCLI.EMPRESA 
																AND OCL.REVENDA = OCLI.REVENDA 
																AND OCL.CONTATO = OCLI.CONTATO 
																AND OCL.CHECKLIST = OCLI.CHECKLIST 
																AND (COALESCE(OCLI.OK, 'P') != 'P' OR COALESCE(OCLI.NA, 'N') != 'N')) 
						LEFT JOIN 
							OFI_ATENDIMENTO OA ON (OCL.EMPRESA = OA.EMPRESA 
													AND OCL.REVENDA = OA.REVENDA 
													AND OCL.CONTATO = OA.CONTATO) 
						LEFT JOIN 
							OFI_ORCAMENTO OO ON (OA.EMPRESA = OO.EMPRESA 
													AND OA.REVENDA = OO.REVENDA 
													AND OA.CONTATO = OO.CONTATO 
													AND EXISTS (SELECT 1 
																	FROM 
																		OFI_SOLICITACAO OS
																	WHERE 
																		OS.NRO_ORCAMENTO = OO.NRO_ORCAMENTO 
																		AND OS.EMPRESA = OA.EMPRESA 
																		AND OS.REVENDA = OA.REVENDA)) 
						LEFT JOIN 
							OFI_ORDEM_SERVICO OOS ON (OOS.EMPRESA = OA.EMPRESA 
														AND OOS.REVENDA = OA.REVENDA 
														AND OOS.CONTATO = OA.CONTATO) 
						INNER JOIN 
							CAC_CONTATO CC ON (CC.EMPRESA = OA.EMPRESA 
                                                AND CC.REVENDA = OA.REVENDA 
                                                AND CC.CONTATO = OA.CONTATO)
						INNER JOIN 
							FAT_CLIENTE FC ON FC.CLIENTE = CC.CLIENTE
						INNER JOIN 
							FAT_VENDEDOR FV ON (FV.EMPRESA = OA.EMPRESA 
                                                AND FV.REVENDA = OA.REVENDA 
                                                AND FV.VENDEDOR = OA.VENDEDOR) 
						LEFT JOIN 
							VEI_MODELO VM ON (OA.EMPRESA = VM.EMPRESA 
											AND OA.MODELO = VM.MODELO) 
						WHERE
							OCL.EMPRESA = :Empresa 
							AND OCL.REVENDA = :Revenda
							AND OCC.ATIVO = 'S'
							{subQuery}
						GROUP BY 
							LANCTO.CHECKLIST, 
							OCC.DES_CHECKLIST,
							LANCTO.EMPRESA, 
							LANCTO.REVENDA, 
							LANCTO.CONTATO, 
							LANCTO.TOTAL_ITENS, 
							OCL.DTA_LANCAMENTO,
							OCL.STATUS, 
							CASE
								WHEN OCL.STATUS = 'C' THEN
									'CONCLUÍDO'
								ELSE
									'EM ANDAMENTO'
							END,
							CASE 
								WHEN COALESCE(OOS.SERVICO_EXTERNO, 0) = 8 THEN 
									7 
								WHEN OA.SITUACAO = 0 AND OO.NRO_ORCAMENTO IS NOT NULL THEN 
									6 
								ELSE 
									OA.SITUACAO 
							END, 
							CASE 
								WHEN COALESCE(OOS.SERVICO_EXTERNO, 0) = 8 THEN 
									'FRENTE DE CAIXA' 
								WHEN OA.SITUACAO = 0 AND OO.NRO_ORCAMENTO IS NOT NULL THEN 
									'ORÇADO' 
								ELSE 
									CASE OA.SITUACAO 
										WHEN 0 THEN 
											'ABERTO' 
										WHEN 1 THEN 
											'ORDEM DE SERVIÇO' 
										WHEN 8 THEN 
											'CANCELADO' 
										WHEN 9 THEN 
											'ENCERRADO' 
										ELSE 
											'NÃO IDENTIFICADO' 
									END 
							END,
							OA.PLACA,
							FC.NOME,
							FV.NOME,
							OOS.NRO_OS,
							OO.NRO_ORCAMENTO,
							VM.DES_MODELO ";
            // The text contains :Empresa and :Revenda plus whichever of :Contato, :NomeCliente and
            // :Placa were added above.
            return query;
        }

        /// <summary>
        /// Builds the SQL first because that step writes the LIKE patterns into filtro, which then
        /// supplies the bound values.
        /// </summary>
        public List<OfiChkLancamentoChecklistStatusModel> ObterListaOfiChkLancamentoStatus(OfiChkLancamentoFiltroModel filtro, IDbTransaction transaction = null)
        {
            String query = GetSQLObterListaOfiChkLancamentoStatus(filtro);

            return DbContext.ObterLista<OfiChkLancamentoChecklistStatusModel>(query, filtro, transaction);
        }

        /// <summary>
        /// Loads one entry for the report with the same Situacao and DesSituacao rules as the
        /// status listing, plus the OS and budget numbers, items with their photos, and header
        /// photos.
        /// </summary>
        public OfiChkLancamentoChecklistStatusRelatorioModel ObterRegistroOfiChkLancamentoRelatorio(OfiChkLancamentoBaseModel identificador, IDbTransaction transaction = null)
        {
            String query = @"SELECT 
									ocl.EMPRESA Empresa, 
									ocl.REVENDA Revenda, 
									ocl.CONTATO Contato, 
									ocl.CHECKLIST Checklist, 
									occ.DES_CHECKLIST DesChecklist, 
									ocl.USUARIO Usuario, 
									ocl.DTA_LANCAMENTO DtaLancamento, 
									ocl.NIVEL_COMBUSTIVEL NivelCombustivel, 
									ocl.KILOMETRAGEM Kilometragem, 
									ocl.NRO_PRISMA NroPrisma, 
									ocl.COR_PRISMA CorPrisma, 
									ocl.OBSERVACAO Observacao, 
									ocl.STATUS Status, 
									ocl.ASSINATURA Assinatura,
									CASE 
										WHEN COALESCE(oos.SERVICO_EXTERNO, 0) = 8 THEN 
											7 
										WHEN oa.SITUACAO = 0 AND oo.NRO_ORCAMENTO IS NOT NULL THEN 
											6 
										ELSE 
											oa.SITUACAO 
									END Situacao, 
									CASE 
										WHEN COALESCE(oos.SERVICO_EXTERNO, 0) = 8 THEN 
											'FRENTE DE CAIXA' 
										WHEN oa.SITUACAO = 0 AND oo.NRO_ORCAMENTO IS NOT NULL THEN 
											'ORÇADO' 
										ELSE 
											CASE oa.SITUACAO 
												WHEN 0 THEN 
													'ABERTO' 
												WHEN 1 THEN 
													'ORDEM DE SERVIÇO' 
												WHEN 8 THEN 
													'CANCELADO' 
												WHEN 9 THEN 
													'ENCERRADO' 
												ELSE 
													'NÃO IDENTIFICADO' 
											END 
									END DesSituacao, 
									oos.NRO_OS NroOs, 
									oo.NRO_ORCAMENTO NroOrcamento 
					FROM 
						OFI_CHK_LANCAMENTO ocl 
					INNER JOIN 
						OFI_CHK_CHECKLIST occ ON (ocl.CHECKLIST = occ.CHECKLIST) 
					LEFT JOIN 
						OFI_ATENDIMENTO oa ON (ocl.EMPRESA = oa.EMPRESA 
											AND ocl.REVENDA = oa.REVENDA 
											AND ocl.CONTATO = oa.CONTATO) 
					LEFT JOIN 
						OFI_ORDEM_SERVICO oos ON (oos.EMPRESA = oa.EMPRESA 
													AND oos.REVENDA = oa.REVENDA 
													AND oos.CONTATO = oa.CONTATO) 
					LEFT JOIN 
						OFI_ORCAMENTO oo ON (oa.EMPRESA = oo.EMPRESA 
												AND oa.REVENDA = oo.REVENDA 
												AND oa.CONTATO = oo.CONTATO 
												AND EXISTS (SELECT 1 
																FROM 
																	OFI_SOLICITACAO os 
																WHERE 
																	os.NRO_ORCAMENTO = oo.NRO_ORCAMENTO 
																	AND os.EMPRESA = oa.EMPRESA 
																	AND os.REVENDA = oa.REVENDA)) 
					WHERE 
						ocl.EMPRESA = :Empresa
						AND ocl.REVENDA = :Revenda
						AND ocl.CONTATO = :Contato
						AND ocl.CHECKLIST = :Checklist
						AND occ.ATIVO = 'S'";

            // Returns null when the key has no entry or the checklist is inactive. The joins to
            // visit, order and budget are all left joins, so their columns may be null.
            OfiChkLancamentoChecklistStatusRelatorioModel registro = DbContext.Obter<OfiChkLancamentoChecklistStatusRelatorioModel>(query, identificador, transaction);

            if (registro != null)
            {
                // Both child loads receive the transaction, although the per-item photo queries
                // inside ObterListaOfiChkLancamentoItem still run without it.
                registro.Itens = ObterListaOfiChkLancamentoItem(identificador, false, transaction);
                registro.Fotos = ObterListaOfiChkLancamentoFoto(identificador, transaction);
            }

            return registro;
        }

        /// <summary>
        /// Reads the report header for one visit. The company fields come from GER_REVENDA, the
        /// phone and e-mail from the FAT_CLIENTE row linked to the branch through GR.CLIENTE, and
        /// the attendant from the user in CC.USUARIO_ENCAMINHADO.
        /// </summary>
        private OfiChkLancamentoChecklistheaderModel ObterDadosHeader(int empresa, int revenda, long contato)
        {
            String query = $@"SELECT GR.NOME_FANTASIA as NomeFantasia,
                                GR.RAZAO_SOCIAL as RazaoSocial,
                                GR.ENDERECO as Endereco,
                                GR.COMPLEMENTO,
                                GR.BAIRRO as Bairro,
                                GR.CEP as Cep,
                                GR.CIDADE as Cidade,
                                GR.UF,
                                FC.DDD_TELEFONE as DDDTelefone,
                                FC.TELEFONE as Telefone,
                                FC.E_MAIL_CASA as Email,
                                FC.E_MAIL_TRABALHO as EmailTrabalho,
                                FC.DDD_CELULAR as DddCelular,
                                FC.CELULAR as Celular,
                                GR.CNPJ,
                                GR.INSC_ESTADUAL as InscricaoEstadual,
                                GR.INSC_MUNICIPAL as InscricaoMunicipal,
                                GU.USUARIO,
                                GU.NOME as Atendente,
                                OA.CONTATO as Contato,
                                GR.LOGOMARCA,
                                CC.DEPARTAMENTO Departamento,
                                GD.NOME NomeDepartamento,
								OP.UTILIZA_NOME_FANTASIA UtilizaNomeFantasia
	                      FROM OFI_ATENDIMENTO OA
	                      INNER JOIN CAC_CONTATO CC on (CC.EMPRESA = OA.EMPRESA and CC.REVENDA = OA.REVENDA and CC.CONTATO = OA.CONTATO)
						  INNER JOIN OFI_PARAMETRO OP on (OP.EMPRESA = CC.EMPRESA AND OP.REVENDA = CC.REVENDA)
	                      INNER JOIN GER_DEPARTAMENTO GD on (CC.EMPRESA = GD.EMPRESA AND CC.REVENDA = GD.REVENDA AND GD.DEPARTAMENTO = CC.DEPARTAMENTO)
	                      INNER JOIN GER_USUARIO GU on (GU.USUARIO = CC.USUARIO_ENCAMINHADO)
						  INNER JOIN GER_REVENDA GR on (GR.EMPRESA = OA.EMPRESA and GR.REVENDA = OA.REVENDA)
	                      INNER JOIN  FAT_CLIENTE FC on (FC.CLIENTE = GR.CLIENTE)
	                      WHERE OA.EMPRESA = :empresa
	                        AND OA.REVENDA = :revenda
	                        AND OA.CONTATO = :contato ";


            // All joins are inner, so a missing contact, parameter, department, user, branch or
            // client row gives no result. The query runs without a transaction.
            return DbContext.Obter<OfiChkLancamentoChecklistheaderModel>(query, new { empresa = empresa, revenda = revenda, contato = contato });
        }

        /// <summary>
        /// Produces the report bytes. Data already present in DadosRelatorio is used as given;
        /// otherwise it is gathered here first.
        /// </summary>
        public Byte[] GeraRelatorioOfiChkLancamento(OfiChkLancamentoChecklistRelatorioModel relatorio)
        {
            // When DadosRelatorio is null, Contato and Checklist must have values, because .Value
            // on an empty nullable throws InvalidOperationException.
            if (relatorio.DadosRelatorio == null)
            {
                var filtro = new OfiChkLancamentoBaseModel()
                {
                    Empresa = relatorio.Empresa,
                    Revenda = relatorio.Revenda,
                    Contato = relatorio.Contato.Value,
                    Checklist = relatorio.Checklist.Value
                };

                relatorio.DadosRelatorio = new OfiChkLancamentoRelatorioModel()
                {
                    DadosHeader = ObterDadosHeader(relatorio.Empresa, relatorio.Revenda, relatorio.Contato.Value),
                    DadosLancamento = ObterRegistroOfiChkLancamentoRelatorio(filtro),
                    DadosVeiculo = ObterRegistroOfiChkLancamentoVeiculo(filtro),
                };
            }
            // The report class receives the whole model, including any DadosRelatorio filled in
            // above.
            return new OfiChkLancamentoRelatorio().GeraRelatorio(relatorio);
        }

    }
}
