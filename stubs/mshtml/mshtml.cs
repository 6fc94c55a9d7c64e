// Stand-in for the mshtml interop interfaces (namespace mshtml) through which the web content
// control copies the selection and removes an element from the page the browser shows. Plain
// interfaces: nothing implements them here.
namespace mshtml
{
    public interface IHTMLDocument2
    {
        bool execCommand(string cmdID, bool showUI, object value);
    }

    public interface IHTMLDocument3
    {
        IHTMLElement getElementById(string v);
    }

    public interface HTMLDocument : IHTMLDocument2, IHTMLDocument3
    {
    }

    public interface IHTMLElement
    {
    }

    public interface IHTMLDOMNode
    {
        IHTMLDOMNode parentNode { get; }

        IHTMLDOMNode removeChild(IHTMLDOMNode oldChild);
    }
}
