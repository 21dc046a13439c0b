#!/usr/bin/env python3
"""Writes the plain .resx files of the security-check programs (032 SecCheckConfirm, and with --part the
forms of 020 BzSecUser, 025 BzSecWarning, 011 BzSecClient's Properties/Resources).
Every control a form's InitializeComponent hands to ApplyResources gets a plain layout: controls stacked
top to bottom, buttons in a row at the bottom, plain English texts made from the control names; images and
image lists are blank placeholders (encoders of 029_MelvatoGui/tools/make_resx.py).
Run from the repository root: python3 032_MelvatoBzProductFunctionalSecuri/tools/make_resx.py"""
import glob, os, re, sys

ROOT = os.path.normpath(os.path.join(os.path.dirname(os.path.abspath(__file__)), '..', '..'))
sys.path.insert(0, os.path.join(ROOT, '029_MelvatoGui', 'tools'))
from make_resx import write, S, P, Z, B, I, E, BMP, ILS  # noqa: E402

def words(name):
    n = re.sub(r'^(btn|label|lbl|text|txt|ng|column|col)(?=[A-Z])', '', name)
    return re.sub(r'(?<=[a-z0-9])(?=[A-Z])', ' ', n).strip() or name

def fields(src):
    return dict((m.group(2), m.group(1)) for m in re.finditer(r'(?:private|internal|protected)\s+([\w.]+)\s+(\w+);', src))

def form_entries(src, list_images=4):
    types = fields(src)
    # a text the code formats (X.Text = string.Format(X.Text, a, b)) gets one placeholder per value
    fmt = dict(re.findall(r'this\.(\w+)\.Text = string\.Format\(this\.\1\.Text, ([^;]*)\);', src))
    names = re.findall(r'ApplyResources\((?:this\.)?(\w+),\s*"([^"]+)"\)', src)
    out, y, buttons, width = [], 12, [], 560
    for var, key in names:
        if key == '$this':
            continue
        t = types.get(var, '')
        if 'Column' in t or 'ColumnHeader' in t:
            out += [(key + ('.Text' if 'ColumnHeader' in t else '.HeaderText'), S(words(var))),
                    (key + '.Width', I(100))]
        elif 'MenuItem' in t:
            out += [(key + '.Text', S(words(var))), (key + '.Size', Z(160, 22))]
        elif 'ContextMenu' in t:
            out += [(key + '.Size', Z(161, 26))]
        elif 'Button' in t and 'Radio' not in t:
            buttons.append(key)
        elif re.search(r'Label|CheckBox|RadioButton', t):
            out += [(key + '.Location', P(12, y)), (key + '.AutoSize', B(True)), (key + '.Size', Z(100, 12)),
                    (key + '.Text', S(words(var) + ''.join(' {%d}' % i for i in range(fmt[var].count(',') + 1 if var in fmt else 0)))),
                    (key + '.TabIndex', I(len(out)))]
            y += 22
        elif re.search(r'TextBox|ProgressBar|ComboBox', t):
            multi = 'Explanation' in var or 'Reason' in var
            h = 60 if multi else 19
            out += [(key + '.Location', P(12, y)), (key + '.Size', Z(width - 24, h)), (key + '.TabIndex', I(len(out)))]
            if multi and 'TextBox' in t:
                out += [(key + '.Multiline', B(True))]
            y += h + 8
        elif re.search(r'PictureBox', t):
            out += [(key + '.Location', P(12, y)), (key + '.Size', Z(32, 32)), (key + '.TabIndex', I(len(out)))]
            y += 40
        else:  # grids, list views, panels
            out += [(key + '.Location', P(12, y)), (key + '.Size', Z(width - 24, 240)), (key + '.TabIndex', I(len(out)))]
            y += 248
    x = width - 12
    for key in reversed(buttons):
        x -= 100
        out += [(key + '.Location', P(x, y + 4)), (key + '.Size', Z(96, 27)), (key + '.Text', S(words(key))),
                (key + '.TabIndex', I(len(out)))]
    if buttons:
        y += 40
    for m in re.findall(r'resources\.GetObject\("([^"]+)"\)', src):
        out.append((m, ILS(list_images) if m.endswith('.ImageStream') else BMP()))
    cls = re.search(r'class\s+(\w+)', src).group(1)
    out += [('$this.ClientSize', Z(width, y + 8)), ('$this.Text', S(words(cls))),
            ('$this.StartPosition', E('FormStartPosition', 'CenterScreen'))]
    return out

def part_forms(part_dir):
    """Forms of a part: (resx path, entries). Designer halves are read with their form file."""
    res = []
    for f in sorted(glob.glob(os.path.join(ROOT, part_dir, 'src', '*.cs'))):
        if f.endswith('.Designer.cs'):
            continue
        src = open(f, encoding='utf-8-sig').read()
        d = f[:-3] + '.Designer.cs'
        if os.path.exists(d):
            src += open(d, encoding='utf-8-sig').read()
        if 'ComponentResourceManager(typeof(' not in src:
            continue
        res.append((f[:-3] + '.resx', form_entries(src)))
    return res

PARTS = {
    '032': '032_MelvatoBzProductFunctionalSecuri',
    '020': '020_MelvatoBzProductFunctionalSecuri',
    '025': '025_MelvatoBzProductFunctionalSecuri',
}

if __name__ == '__main__':
    for num, d in PARTS.items():
        for path, entries in part_forms(d):
            write(path, entries)
    # Properties/Resources: 032 result pictures, 011 the SHMC_Alarm script text
    write(os.path.join(ROOT, PARTS['032'], 'src', 'Properties', 'Resources.resx'), [('NG', BMP()), ('OK', BMP())])
    write(os.path.join(ROOT, '011_MelvatoBzProductFunctionalSecuri', 'src', 'Properties', 'Resources.resx'),
          [('SHMC_Alarm', S("' SHMC_Alarm.vbs: the product's alarm script for SHieldMailChecker is not in the tree;\r\n"
                            "' this plain stand-in collects nothing and ends.\r\nWScript.Quit 0\r\n"))])
