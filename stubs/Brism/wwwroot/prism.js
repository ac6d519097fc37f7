// Stand-in for Brism's prism.js, made for this project. The stand-in CodeBlock renders plain
// text, so no highlighter is loaded; this file only keeps the page's script tag from a 404.
