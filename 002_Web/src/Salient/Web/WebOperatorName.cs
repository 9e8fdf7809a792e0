// Callers name the web operator WebOperator, globally and inside namespace Web.
global using WebOperator = Salient.Web.WebOperator;
