/*
 * Looks up customer details for one ficha and builds a selection-list setup for picking customers.
 * Both query methods join the contact to its ficha, customer, assigned salesperson and interest.
 * They then pick the vehicle model from the proposal's vehicle first, then the proposal's order,
 * then the interest. The SQL text goes to Conexao's Obter, which maps it to the requested model
 * type. The static method only fills in a SelRegistro and takes nothing but Selecionados from the
 * passed filter.
 */
using MelveLin.DTO.Models.Fabrica.Selrozo;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using System.Linq;

namespace MelveLin.Fabrica.Selrozo.Modulo
{
    public class DadosClienteModulo : BuscaSelRegistro
    {
        public DadosClienteModel Get(int empresa, int revenda, long ficha)
        {
            // The model is chosen by COALESCE precedence. If the proposal has a vehicle, its
            // MODELO wins. With no vehicle but an order, the order's MODELO is used. With neither,
            // CAC_INTERESSE.MODELO is used. VEI_MODELO is inner-joined, so no row comes back when
            // that chosen model has no match.
            string cnpSql = @"
                        select
                               fc.NOME as Cliente,
                               fv.NOME as Consultor,
                               vm.DES_MODELO as Modelo
                          from CAC_CONTATO cc
	                     inner join CAC_FICHA cf on (cf.EMPRESA = cc.EMPRESA and cf.REVENDA = cc.REVENDA and cf.CONTATO_PRINCIPAL = cc.CONTATO)
                         inner join FAT_CLIENTE fc on (fc.CLIENTE = cc.CLIENTE)
                         inner join FAT_VENDEDOR fv on (fv.EMPRESA = cc.EMPRESA and fv.REVENDA = cc.REVENDA and fv.usuario = cc.usuario_encaminhado)
                         inner join CAC_INTERESSE ci on (ci.EMPRESA = cc.EMPRESA and ci.REVENDA = cc.REVENDA and ci.CONTATO = cc.CONTATO)
						  left outer join VEI_PROPOSTA VP on (VP.EMPRESA = CF.EMPRESA and VP.REVENDA = CF.REVENDA and  VP.CONTATO = CF.CONTATO_PRINCIPAL)
					  	  left outer join VEI_VEICULO VV on (VV.EMPRESA = VP.EMPRESA and VV.VEICULO = VP.VEICULO)
						  left outer join VEI_PEDIDO VPE on (VPE.EMPRESA = VP.EMPRESA and VPE.PEDIDO = VP.PEDIDO)
						 inner join VEI_MODELO vm on (vm.EMPRESA = cc.EMPRESA and vm.MODELO = COALESCE(VV.MODELO,coalesce(VPE.MODELO,ci.MODELO)))
                     ";

            // The leading space keeps WHERE apart from the last join line. The three keys are
            // written into the text as plain numbers.
            cnpSql += $" where cc.EMPRESA = {empresa} and cc.REVENDA = {revenda} and CF.FICHA = {ficha} ";

            return Conexao.GetInstance().Obter<DadosClienteModel>(cnpSql, false);
        }
        /// <summary>
        /// Unlike Get, this query left-joins model and family, so a missing model still returns a
        /// row. Modelo, Familia and Chassi come back as empty strings instead of null in that case.
        /// </summary>
        public DadosClienteInteresseModel GetClienteInteresse(int empresa, int revenda, long ficha)
        {

            var cnpSql = $@"select fc.NOME as Cliente,
                                fv.NOME as Consultor,
                                coalesce(vm.DES_MODELO,'') as Modelo,
                                coalesce(VF.DES_FAMILIA, '') as Familia,
                                coalesce(VV.CHASSI, '') as Chassi
                           from CAC_CONTATO cc
	                      inner join FAT_CLIENTE fc on (fc.CLIENTE = cc.CLIENTE)
	                      inner join FAT_VENDEDOR fv on (fv.EMPRESA = cc.EMPRESA and fv.REVENDA = cc.REVENDA and fv.usuario = cc.usuario_encaminhado)
	                      inner join CAC_FICHA cf on (cf.EMPRESA = cc.EMPRESA and cf.REVENDA = cc.REVENDA	and cf.CONTATO_PRINCIPAL = cc.CONTATO)
	                      inner join CAC_INTERESSE ci on (ci.EMPRESA = cc.EMPRESA and ci.REVENDA = cc.REVENDA and ci.CONTATO = cc.CONTATO)
	                       left outer join VEI_PROPOSTA VP on (VP.EMPRESA = CF.EMPRESA and VP.REVENDA = CF.REVENDA and  VP.CONTATO = CF.CONTATO_PRINCIPAL)
  	                       left outer join VEI_VEICULO VV on (VV.EMPRESA = VP.EMPRESA and VV.VEICULO = VP.VEICULO)
	                       left outer join VEI_PEDIDO VPE on (VPE.EMPRESA = VP.EMPRESA and VPE.PEDIDO = VP.PEDIDO)
	                       left outer join VEI_MODELO vm on (vm.EMPRESA = cc.EMPRESA and vm.MODELO = COALESCE(VV.MODELO,coalesce(VPE.MODELO,ci.MODELO)))
	                       left outer join VEI_FAMILIA VF on (VF.EMPRESA = cc.EMPRESA and VF.FAMILIA = vm.FAMILIA)
                          where cc.empresa = {empresa}
                            and cc.revenda = {revenda}
                            and cf.ficha = {ficha}";

            return Conexao.GetInstance().Obter<DadosClienteInteresseModel>(cnpSql, false);
        }
        /// <summary>
        /// With the defaults, the key is "Cod;Nome", the index is 2 and single selection is used.
        /// Callers can override each of these.
        /// </summary>
        public static SelRegistro SelRegistroAprGerCliente(DadosClienteModulo pFiltro, bool multiplaEscolha = false, string campoChave = "Cod;Nome", int indice = 2)
        {
            SelRegistro sql = new SelRegistro();
            sql.fChaveTipoString = false;
            sql.fCampoChave = campoChave;
            // The query keeps only customers whose INATIVO_CONSULTAS is 'N' or null. Both person
            // tables are left-joined, so CPF or CGC is null when that kind of record is absent.
            // Sorting uses the second column, NOME.
            sql.fCommandText = @" select FC.CLIENTE, FC.NOME, FC.LOGRADOURO_ENTREGA, FC.UF_ENTREGA,
                                                  FC.DDD_TELEFONE, FC.TELEFONE, FPF.CPF CPF, FPJ.CGC CGC, FC.MUNICIPIO_ENTREGA,
                                                  FC.FAX, FC.DDD_FAX, FC.DDD_CELULAR, FC.CELULAR, FPJ.DN
                                           from FAT_CLIENTE FC LEFT JOIN FAT_PESSOA_FISICA FPF on (FC.CLIENTE = FPF.CLIENTE)
                                              LEFT JOIN FAT_PESSOA_JURIDICA FPJ on (FC.CLIENTE = FPJ.CLIENTE) 
                                           where FC.CLIENTE = FC.CLIENTE and ((FC.INATIVO_CONSULTAS = 'N') or (FC.INATIVO_CONSULTAS is null))
                                           order by 2";

            // These 14 labels line up one-to-one, in order, with the 14 selected columns. Keep
            // them in step when changing either list.
            sql.Colunas = new string[] { "Cod", "Nome", "Endereço", "UF", "DDDTelefone", "Telefone", "CPF", "CGC", "Município", "Fax", "DDDFax", "DDDCelular", "Celular", "DN" };
            sql.fIndice = indice;
            sql.fMultiplaEscolha = multiplaEscolha;
            sql.fSelecionados = pFiltro.Selecionados;
            return sql;
        }
    }
}
