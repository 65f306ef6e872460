using System;
using System.CodeDom.Compiler;
using System.Xml.Serialization;

namespace MelveLin.DTO.Models.Financeiro.Integracao.Gnre;

[Serializable()]
[GeneratedCode("xsd", "4.8.3928.0")]
[XmlType(AnonymousType=true, Namespace="http://www.gnre.pe.gov.br")]
public enum TRetLote_GNREAmbiente
{

	[XmlEnum("1")]
	Item1,

	[XmlEnum("2")]
	Item2,
}

[Serializable()]
[GeneratedCode("xsd", "4.8.3928.0")]
[XmlType(Namespace="http://www.gnre.pe.gov.br")]
public enum TTipoCampoExtra
{

	T,

	N,

	D,
}

[Serializable()]
[GeneratedCode("xsd", "4.8.3928.0")]
[XmlType(Namespace="http://www.gnre.pe.gov.br")]
public enum TUf
{

	AC,

	AL,

	AM,

	AP,

	BA,

	CE,

	DF,

	ES,

	GO,

	MA,

	MG,

	MS,

	MT,

	PA,

	PB,

	PE,

	PI,

	PR,

	RJ,

	RN,

	RO,

	RR,

	RS,

	SC,

	SE,

	SP,

	TO,
}
